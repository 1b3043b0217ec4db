/*
 * Two managed wrappers each own a handle to a native matchmaking response object. The static
 * Create asks the native library for a new object and returns null when it gets a zero handle.
 * Number properties call the native getter on every read. String properties pass a backing field
 * by ref to Utils.MarshalCachedString, together with a lambda that fetches the native string
 * pointer. Dispose releases the handle once and zeroes it. The finalizer calls Dispose, so an
 * object that was never disposed is still released when it is collected.
 */
using System;
using UnityPlugin;
using UnityAOT;

namespace Multiplayer
{
    public class CreateMatchTicketResponse : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        private System.String m_MatchTicketId;

        public static CreateMatchTicketResponse Create()
        {
            IntPtr self = CreateMatchTicketResponsePlugin.CreateMatchTicketResponse_Create();
            // A zero handle means native creation failed, so the caller gets null instead of a
            // wrapper around a zero pointer.
            if (self == System.IntPtr.Zero) { return null; }
            return new CreateMatchTicketResponse(self);
        }

        public System.Int64 EstimatedWaitTime
        {
            get
            {
                // This value is not cached. Each read crosses into native code, and after Dispose
                // it passes IntPtr.Zero.
                return CreateMatchTicketResponsePlugin.CreateMatchTicketResponse_EstimatedWaitTime(m_Self);
            }
        }

        public System.String MatchTicketId
        {
            get
            {
                // m_MatchTicketId is handed over by ref so the helper can keep the converted
                // string. The lambda runs against whatever m_Self holds at the time it is called.
                return Utils.MarshalCachedString(ref m_MatchTicketId, () =>
                    {
                        return CreateMatchTicketResponsePlugin.CreateMatchTicketResponse_MatchTicketId(m_Self);
                    });
            }
        }

        public CreateMatchTicketResponse(System.IntPtr self)
        {
            // The wrapper takes ownership of the handle. Dispose or the finalizer will pass it to
            // the native dispose, so the caller must not release it elsewhere.
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public CreateMatchTicketResponse()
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

        ~CreateMatchTicketResponse()
        {
            // The finalizer also runs after an explicit Dispose, but by then m_Self is zero and it
            // does nothing.
            Dispose();
        }

        public void Dispose()
        {
            // The zero check makes a second Dispose call, or the later finalizer, a no-op.
            if (m_Self != System.IntPtr.Zero)
            {
                CreateMatchTicketResponsePlugin.CreateMatchTicketResponse_Dispose(m_Self);
                // Zeroing the handle after release stops the same pointer from being freed twice.
                m_Self = System.IntPtr.Zero;
            }
        }
    }

    public class HopperStatisticsResponse : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        private System.String m_HopperName;

        public static HopperStatisticsResponse Create()
        {
            IntPtr self = HopperStatisticsResponsePlugin.HopperStatisticsResponse_Create();
            // This works like CreateMatchTicketResponse.Create: a zero handle from native creation
            // returns null.
            if (self == System.IntPtr.Zero) { return null; }
            return new HopperStatisticsResponse(self);
        }

        public System.Int64 EstimatedWaitTime
        {
            get
            {
                return HopperStatisticsResponsePlugin.HopperStatisticsResponse_EstimatedWaitTime(m_Self);
            }
        }

        public System.String HopperName
        {
            get
            {
                // The hopper name is kept in m_HopperName once converted, in the same way as the
                // ticket id.
                return Utils.MarshalCachedString(ref m_HopperName, () =>
                    {
                        return HopperStatisticsResponsePlugin.HopperStatisticsResponse_HopperName(m_Self);
                    });
            }
        }

        public System.UInt32 PlayersWaitingToMatch
        {
            get
            {
                // This is an unsigned 32-bit count read live from native code on each access.
                return HopperStatisticsResponsePlugin.HopperStatisticsResponse_PlayersWaitingToMatch(m_Self);
            }
        }

        public HopperStatisticsResponse(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public HopperStatisticsResponse()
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

        ~HopperStatisticsResponse()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                HopperStatisticsResponsePlugin.HopperStatisticsResponse_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
