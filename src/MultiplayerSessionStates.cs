/*
 * Wraps a native session-states handle; this is the element type of MultiplayerSessionStatesList.
 * It exposes the member count, turn flag, join restriction, status, visibility and identifiers.
 * Counts and enum values are read from the native side on each access. Keywords, the session
 * reference, start time and user id are kept in the cached fields. Release follows the same
 * zero-checked Dispose and finalizer pattern as the other wrappers.
 */
using System;
using System.Runtime.InteropServices;

using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MultiplayerSessionStates : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;
#region Cached Marshal fields
        private KeywordsList m_Keywords;

        private ServicesMultiplayerSessionReference m_SessionReference;

        private DateTime m_StartTime;

        private string m_XboxUserId;

#endregion //Cached Marshal fields

        public uint      AcceptedMemberCount { get { return MultiplayerSessionStatesPlugin.MultiplayerSessionStates_AcceptedMemberCount(m_Self); } }

        /// <summary>
        /// True only when the native value is exactly 1.
        /// </summary>
        public bool      IsMyTurn { get { return MultiplayerSessionStatesPlugin.MultiplayerSessionStates_IsMyTurn(m_Self) == 1; } }

        public MultiplayerSessionJoinRestriction    JoinRestriction { get { return (MultiplayerSessionJoinRestriction)MultiplayerSessionStatesPlugin.MultiplayerSessionStates_JoinRestriction(m_Self); } }

        public KeywordsList    Keywords { get { if(m_Keywords == null) { m_Keywords = new KeywordsList(MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Keywords(m_Self)); } return m_Keywords; } }

        public ServicesMultiplayerSessionReference SessionReference
        {
            get
            {
                // Unlike the list properties, a zero native pointer is never wrapped. The property
                // returns null and asks the native side again on the next read, so a reference
                // that appears later is still picked up.
                if (m_SessionReference == null)
                {
                    IntPtr ptr = MultiplayerSessionStatesPlugin.MultiplayerSessionStates_SessionReference(m_Self);
                    if (ptr != IntPtr.Zero)
                        m_SessionReference = new ServicesMultiplayerSessionReference(ptr);
                }
                return m_SessionReference;
            }
        }

        /// <summary>
        /// StartTime is cached through the DateTime helper, starting from default(DateTime).
        /// </summary>
        public DateTime  StartTime { get { return Utils.MarshalCachedDateTime(ref m_StartTime, () => { return MultiplayerSessionStatesPlugin.MultiplayerSessionStates_StartTime(m_Self); }); } }

        public MultiplayerSessionStatus    Status { get { return (MultiplayerSessionStatus)MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Status(m_Self); } }

        public MultiplayerSessionVisibility    Visibility { get { return (MultiplayerSessionVisibility)MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Visibility(m_Self); } }

        public string    XboxUserId { get { return Utils.MarshalCachedString(ref m_XboxUserId, () => { return MultiplayerSessionStatesPlugin.MultiplayerSessionStates_XboxUserId(m_Self); }); } }

        public MultiplayerSessionStates(IntPtr self) { SetNativePtr(self); }

        public MultiplayerSessionStates()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~MultiplayerSessionStates()
        {
            Dispose();
        }

        /// <summary>
        /// Releases only the states handle. The cached keyword list and session reference wrappers
        /// are not disposed here.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
