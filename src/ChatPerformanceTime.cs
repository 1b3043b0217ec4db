/*
 * Wraps a native timing object and reads its average, maximum and minimum in milliseconds through
 * a plugin call on every property access, with nothing cached. The handle is released once,
 * through Dispose or the finalizer.
 */
using System;

namespace Multiplayer
{
    public class ChatPerformanceTime : UnityAOT.IWrappedObject, IDisposable
    {
        public double AverageTimeInMilliseconds
        {
            get { return ChatPerformanceTimePlugin.ChatPerformanceTime_AverageTimeInMilliseconds(m_Self); }
        }

        public double MaxTimeInMilliseconds
        {
            get { return ChatPerformanceTimePlugin.ChatPerformanceTime_MaxTimeInMilliseconds(m_Self); }
        }

        public double MinTimeInMilliseconds
        {
            get { return ChatPerformanceTimePlugin.ChatPerformanceTime_MinTimeInMilliseconds(m_Self); }
        }
        
        public ChatPerformanceTime(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public ChatPerformanceTime()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the handle without releasing the old one.
        /// </summary>
        public void SetNativePtr(System.IntPtr self)
        {
            m_Self = self;
        }

        public System.IntPtr GetNativePtr()
        {
            return m_Self;
        }

        private System.IntPtr m_Self;

        /// <summary>
        /// Objects created by ChatPerformanceCounters depend on this finalizer unless they are
        /// disposed; the zero check in Dispose stops a second release.
        /// </summary>
        ~ChatPerformanceTime()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                ChatPerformanceTimePlugin.ChatPerformanceTime_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
