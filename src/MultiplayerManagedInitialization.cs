/*
 * Wraps one native object handle and exposes its managed-initialization settings as read-only
 * properties. Each property calls a plugin function with the stored pointer on every read, with no
 * managed caching. Native BOOL results become bool by comparing with 1, so any other value reads
 * as false. The handle comes from the IntPtr constructor or SetNativePtr, and Dispose, called
 * directly or by the finalizer, releases it through the plugin once and then zeroes it.
 */
using System;

namespace Multiplayer
{
    // @interface MultiplayerManagedInitialization : NSObject

    public class MultiplayerManagedInitialization : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// Native handle used by every property getter; IntPtr.Zero means no native object is held,
        /// either never set or already released.
        /// </summary>
        private IntPtr m_Self;

        // @property (readonly, getter = IsAutoEvaluate) BOOL AutoEvaluate;
        public bool AutoEvaluate { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_AutoEvaluate(m_Self) == 1; } }

        // @property (readonly) int64_t EvaluationTimeout;
        public long EvaluationTimeout { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_EvaluationTimeout(m_Self); } }

        // @property (readonly) int64_t JoinTimeout;
        public long JoinTimeout { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_JoinTimeout(m_Self); } }

        // @property (readonly, getter = IsManagedInitializationSet) BOOL ManagedInitializationSet;
        public bool ManagedInitializationSet { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_ManagedInitializationSet(m_Self) == 1; } }

        // @property (readonly) int64_t MeasurementTimeout;
        public long MeasurementTimeout { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_MeasurementTimeout(m_Self); } }

        // @property (readonly) uint32_t MembersNeededToStart;
        public uint MembersNeededToStart { get { return MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_MembersNeededToStart(m_Self); } }

        public MultiplayerManagedInitialization(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MultiplayerManagedInitialization()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Overwrites the handle without releasing any earlier one, so after this call Dispose
        /// releases only the new pointer.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~MultiplayerManagedInitialization()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Zeroing after the release keeps the native dispose to a single call: a second
            // Dispose, or the finalizer after an explicit Dispose, sees IntPtr.Zero and skips it.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerManagedInitializationPlugin.MultiplayerManagedInitialization_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
