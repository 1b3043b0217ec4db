/*
 * Wraps one native party-chat member pointer, reads its fields through the plugin, and releases
 * the pointer on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyChatMember : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private String m_XboxUserId;

        public Boolean IsLocal
        {
            get
            {
                // Only a native value of exactly 1 maps to true; 0, 2 or any other value yields
                // false.
                return PartyChatMemberPlugin.PartyChatMember_IsLocal(m_Self) == 1;
            }
        }

        public String XboxUserId
        {
            get
            {
                // The field is passed by ref together with a lambda that reads the native string,
                // so whatever Utils.MarshalCachedString stores lands in m_XboxUserId.
                return Utils.MarshalCachedString(ref m_XboxUserId, () => { return PartyChatMemberPlugin.PartyChatMember_XboxUserId(m_Self); });
            }
        }

        public PartyChatMember(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyChatMember()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the pointer as given; the previous pointer is not released and m_XboxUserId
        /// keeps any value already stored.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~PartyChatMember()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Zeroing the pointer after the release makes a second Dispose, including the
            // finalizer's call, a no-op.
            if (m_Self != IntPtr.Zero)
            {
                PartyChatMemberPlugin.PartyChatMember_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
