/*
 * Wraps a native party member pointer and exposes whether it is local, its join time and its
 * XboxUserId. The pointer is released on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyMember : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        /// <summary>
        /// DateTime is a value type, so this field starts as DateTime.MinValue rather than null;
        /// JoinTime passes it by ref to Utils.MarshalCachedDateTime.
        /// </summary>
        private DateTime m_JoinTime;

        private String m_XboxUserId;

        public Boolean IsLocal
        {
            get
            {
                // True only when the native call returns exactly 1.
                return PartyMemberPlugin.PartyMember_IsLocal(m_Self) == 1;
            }
        }

        public DateTime JoinTime
        {
            get
            {
                // Utils.MarshalCachedDateTime receives the field by ref plus a lambda that reads
                // the native join time, so whatever it stores lands in m_JoinTime.
                return Utils.MarshalCachedDateTime(ref m_JoinTime, () => { return PartyMemberPlugin.PartyMember_JoinTime(m_Self); });
            }
        }

        public String XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => { return PartyMemberPlugin.PartyMember_XboxUserId(m_Self); });
            }
        }

        public PartyMember(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyMember()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Swaps the pointer without releasing the old one; the cached m_JoinTime and m_XboxUserId
        /// are kept.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~PartyMember()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The pointer is zeroed after release so that the finalizer's later Dispose does
            // nothing.
            if (m_Self != IntPtr.Zero)
            {
                PartyMemberPlugin.PartyMember_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
