using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    /// <summary>
    /// Wraps a native multiplayer session, local or as the service last stored it, and owns the
    /// handle held in m_Self until Dispose releases it.
    /// </summary>
    public class MultiplayerSession : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        public MultiplayerSession(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MultiplayerSession()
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

        ~MultiplayerSession()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionPlugin.MultiplayerSession_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
