/*
 * GameSessionReadyEventArgs wraps a native session-ready event handle. Its one property builds a
 * session reference wrapper on first access and keeps it, or returns null while the native side
 * gives a zero pointer. Dispose releases the handle once and zeroes it, and the finalizer calls
 * Dispose.
 */
using System;

namespace Multiplayer
{
    public class GameSessionReadyEventArgs : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        private Multiplayer.WindowsMultiplayerSessionReference m_GameSession;

        public Multiplayer.WindowsMultiplayerSessionReference GameSession
        {
            get
            {
                if (m_GameSession == null)
                {
                    // Native code is asked again on each read until it returns a nonzero pointer.
                    // After that, the cached wrapper is returned.
                    IntPtr ptr = GameSessionReadyEventArgsPlugin.GameSessionReadyEventArgs_GameSession(m_Self);
                    if (ptr != System.IntPtr.Zero)
                    {
                        m_GameSession = new Multiplayer.WindowsMultiplayerSessionReference(ptr);
                    }
                }
                return m_GameSession;
            }
        }

        public GameSessionReadyEventArgs(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GameSessionReadyEventArgs()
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

        ~GameSessionReadyEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                // The cached session wrapper is not disposed here, only the event handle.
                GameSessionReadyEventArgsPlugin.GameSessionReadyEventArgs_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
