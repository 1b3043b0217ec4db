/*
 * Adapts a native list of session members to WrappedCachedList. The length, each element and the
 * release of the list itself all go through the native TurnCollection entry points on the list
 * handle.
 */
using System;

using UnityAOT;
namespace Multiplayer
{
    public class MultiplayerSessionMemberList : WrappedCachedList<MultiplayerSessionMember>
    {
        public MultiplayerSessionMemberList(IntPtr self)
            : base(self)
        {
        }

        public MultiplayerSessionMemberList()
            : base()
        {
        }

        protected override MultiplayerSessionMember CreateIthElement(int i)
        {
            // Each call builds a new member wrapper around the pointer returned for index i, which
            // is converted to uint. Disposing that wrapper releases the pointer.
            return new MultiplayerSessionMember(MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_TurnCollection_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_TurnCollection_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_TurnCollection_Dispose(m_Self);
        }
    }
}
