/*
 * Wraps native quality-of-service measurements for one member device token: latency, down and up
 * bandwidth in kilobits per second, and a custom JSON string. Create asks the plugin to build a
 * new native object and returns a wrapper that owns it, or null when the plugin returns no object.
 * Numeric properties are read from native code on every access, while the two string properties go
 * through a cached marshalling helper. Dispose and the finalizer release the handle once.
 */
using System;

namespace Multiplayer
{
    // @interface MultiplayerQualityOfServiceMeasurements : NSObject

    public class MultiplayerQualityOfServiceMeasurements : UnityAOT.IWrappedObject, IDisposable
    {
        // @method Create:memberDeviceToken:(NSString *)memberDeviceToken latency:(int64_t)latency bandwidthDownInKilobitsPerSecond:(uint64_t)bandwidthDownInKilobitsPerSecond bandwidthUpInKilobitsPerSecond:(uint64_t)bandwidthUpInKilobitsPerSecond customJson:(NSString *)customJson;
        public static MultiplayerQualityOfServiceMeasurements Create(string memberDeviceToken, TimeSpan latency, ulong bandwidthDownInKilobitsPerSecond, ulong bandwidthUpInKilobitsPerSecond, string customJson)
        {
            // Arguments go to the plugin unchanged, including the TimeSpan latency, although the
            // Latency property later reads it back as a long.
            System.IntPtr result = MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_Create(memberDeviceToken, latency, bandwidthDownInKilobitsPerSecond, bandwidthUpInKilobitsPerSecond, customJson);
            // Go ahead and return null if the native memory is null too
            if (result == IntPtr.Zero)
            {
                return null;
            }
            // The new wrapper takes ownership of the native object and releases it on Dispose or
            // finalization.
            return new MultiplayerQualityOfServiceMeasurements(result);
        }

        // Properties
        // @property (readonly) uint64_t BandwidthDownInKilobitsPerSecond;
        public ulong BandwidthDownInKilobitsPerSecond { get { return MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_BandwidthDownInKilobitsPerSecond(m_Self); } }

        // @property (readonly) uint64_t BandwidthUpInKilobitsPerSecond;
        public ulong BandwidthUpInKilobitsPerSecond { get { return MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_BandwidthUpInKilobitsPerSecond(m_Self); } }

        // @property (readonly) NSString* CustomJson;
        private string m_CustomJson;
        /// <summary>
        /// The backing field is passed by reference together with a lambda that reads the native
        /// string, letting the helper keep the marshalled value in m_CustomJson; neither
        /// SetNativePtr nor Dispose clears that field.
        /// </summary>
        public String CustomJson { get { return UnityPlugin.Utils.MarshalCachedString(ref m_CustomJson, () => { return MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_CustomJson(m_Self); }); } }

        // @property (readonly) int64_t Latency;
        public long Latency { get { return MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_Latency(m_Self); } }

        // @property (readonly) NSString* MemberDeviceToken;
        private string m_MemberDeviceToken;
        /// <summary>
        /// Same cached pattern as CustomJson, using m_MemberDeviceToken as the backing field.
        /// </summary>
        public String MemberDeviceToken { get { return UnityPlugin.Utils.MarshalCachedString(ref m_MemberDeviceToken, () => { return MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_MemberDeviceToken(m_Self); }); } }

        // UnityWrapper
        private IntPtr m_Self;

        public MultiplayerQualityOfServiceMeasurements(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MultiplayerQualityOfServiceMeasurements()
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

        ~MultiplayerQualityOfServiceMeasurements()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Resetting after release makes repeated Dispose calls and the finalizer skip the
            // native dispose.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerQualityOfServiceMeasurementsPlugin.MultiplayerQualityOfServiceMeasurements_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
