/*
 * Exposes the server connection string candidates from a session's properties as a
 * WrappedCachedList of managed strings, read from the native candidates list.
 */
using System;
using System.Runtime.InteropServices;

using UnityAOT;
namespace Multiplayer
{
    public class ServerConnectionStringCandidatesList : WrappedCachedList<string>
    {
        public ServerConnectionStringCandidatesList(IntPtr self)
            : base(self)
        {
        }

        public ServerConnectionStringCandidatesList()
            : base()
        {
        }

        protected override string CreateIthElement(int i)
        {
            // PtrToStringUni copies the null-terminated UTF-16 text into a managed string and
            // returns null for a zero pointer, so the element does not depend on native memory
            // afterwards.
            return Marshal.PtrToStringUni(MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_ServerConnectionStringCandidates_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            // The element count comes from the native candidates list on the same handle that
            // GetAt reads.
            Length = MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_ServerConnectionStringCandidates_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_ServerConnectionStringCandidates_Dispose(m_Self);
        }
    }
}
