/*
 * GamePlayer wraps a native player handle. It exposes two timestamps and a user id string, each
 * read through a Utils caching helper that is given the backing field by ref and a lambda that
 * calls native code. Dispose releases the handle once and zeroes it, and the finalizer calls
 * Dispose for objects that were never disposed.
 */
using System;
using UnityPlugin;

namespace Multiplayer
{
    public class GamePlayer : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        private System.DateTime m_LastInvitedTime;
        private System.DateTime m_PartyJoinTime;
        private System.String m_XboxUserId;

        public System.DateTime LastInvitedTime
        {
            get
            {
                // The lambda returns the raw native value and leaves the conversion to
                // Utils.MarshalCachedDateTime. The result goes into m_LastInvitedTime.
                return Utils.MarshalCachedDateTime(ref m_LastInvitedTime, () =>
                    {
                        return GamePlayerPlugin.GamePlayer_LastInvitedTime(m_Self);
                    });
            }
        }

        public System.DateTime PartyJoinTime
        {
            get
            {
                return Utils.MarshalCachedDateTime(ref m_PartyJoinTime, () =>
                    {
                        return GamePlayerPlugin.GamePlayer_PartyJoinTime(m_Self);
                    });
            }
        }

        public System.String XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () =>
                    {
                        return GamePlayerPlugin.GamePlayer_XboxUserId(m_Self);
                    });
            }
        }

        public GamePlayer(System.IntPtr self)
        {
            // The wrapper takes ownership of this handle, and Dispose passes it to
            // GamePlayer_Dispose.
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GamePlayer()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~GamePlayer()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check and the reset below make repeated Dispose calls, including the
            // finalizer's call, harmless.
            if (m_Self != System.IntPtr.Zero)
            {
                GamePlayerPlugin.GamePlayer_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
