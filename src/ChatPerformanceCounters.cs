/*
 * Wraps a native chat performance counter object held as a pointer handle. Six timing properties
 * wrap child handles from the plugin in ChatPerformanceTime objects on first use and keep them in
 * fields. The two bandwidth values are read from native code on every access. Dispose releases the
 * counters handle and zeroes it, and the finalizer calls the same Dispose, so each stored handle
 * is released at most once.
 */
using System;

namespace Multiplayer
{
    public class ChatPerformanceCounters : UnityAOT.IWrappedObject, IDisposable
    {
        public ChatPerformanceTime AudioThreadExecutionTime
        {
            get
            {
                // A zero child handle leaves the field null, so the property returns null and asks
                // native code again on the next access. Once a wrapper is stored, it is returned
                // without another native call. The five timing properties below follow the same
                // pattern.
                if (m_AudioThreadExecutionTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_AudioThreadExecutionTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_AudioThreadExecutionTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_AudioThreadExecutionTime;
            }
        }

        public ChatPerformanceTime AudioThreadPeriodTime
        {
            get
            {
                if (m_AudioThreadPeriodTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_AudioThreadPeriodTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_AudioThreadPeriodTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_AudioThreadPeriodTime;
            }
        }

        public ChatPerformanceTime CaptureExecutionTime
        {
            get
            {
                if (m_CaptureExecutionTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_CaptureExecutionTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_CaptureExecutionTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_CaptureExecutionTime;
            }
        }

        public double IncomingPacketBandwidthBitsPerSecond
        {
            // This value is not cached: each read makes a fresh native call, so two reads in a row
            // may differ.
            get { return ChatPerformanceCountersPlugin.ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond(m_Self); }
        }

        public ChatPerformanceTime IncomingPacketTime
        {
            get
            {
                if (m_IncomingPacketTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_IncomingPacketTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_IncomingPacketTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_IncomingPacketTime;
            }
        }

        public double OutgoingPacketBandwidthBitsPerSecond
        {
            get { return ChatPerformanceCountersPlugin.ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond(m_Self); }
        }

        public ChatPerformanceTime RenderExecutionTime
        {
            get
            {
                if (m_RenderExecutionTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_RenderExecutionTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_RenderExecutionTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_RenderExecutionTime;
            }
        }

        public ChatPerformanceTime SendExecutionTime
        {
            get
            {
                if (m_SendExecutionTime == null)
                {
                    
                    var child = ChatPerformanceCountersPlugin.ChatPerformanceCounters_SendExecutionTime(m_Self);
                    if (child != IntPtr.Zero)
                    {
                        m_SendExecutionTime = new ChatPerformanceTime(child);
                    }
                    
                }
                return m_SendExecutionTime;
            }
        }
        
        /// <summary>
        /// Stores the handle as given; a later Dispose on this object calls
        /// ChatPerformanceCounters_Dispose on it.
        /// </summary>
        public ChatPerformanceCounters(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public ChatPerformanceCounters()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Overwrites the stored handle without releasing the previous one.
        /// </summary>
        public void SetNativePtr(System.IntPtr self)
        {
            m_Self = self;
        }

        public System.IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// Native counters handle; IntPtr.Zero means there is none or it has already been released,
        /// and Dispose checks for this.
        /// </summary>
        private System.IntPtr m_Self;

        /// <summary>
        /// These fields are filled on first use and hold the child timing wrappers. Each wrapper
        /// has its own handle and its own finalizer, and Dispose here does not release them.
        /// </summary>
        private ChatPerformanceTime m_AudioThreadExecutionTime;
        private ChatPerformanceTime m_AudioThreadPeriodTime;
        private ChatPerformanceTime m_CaptureExecutionTime;
        private ChatPerformanceTime m_IncomingPacketTime;
        private ChatPerformanceTime m_RenderExecutionTime;
        private ChatPerformanceTime m_SendExecutionTime;

        /// <summary>
        /// Runs on the finalizer thread when the object is collected without an explicit Dispose;
        /// the zero check in Dispose stops a second release.
        /// </summary>
        ~ChatPerformanceCounters()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Zeroing the handle after the release makes any later call do nothing, including the
            // finalizer after a manual Dispose.
            if (m_Self != IntPtr.Zero)
            {
                ChatPerformanceCountersPlugin.ChatPerformanceCounters_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
