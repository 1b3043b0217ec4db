/*
 * Native getters for one quality-of-service measurement addressed by self. The metric and status
 * come back as raw unsigned codes.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    public class QualityOfServiceMeasurementPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurement_Metric")]
        public static extern uint QualityOfServiceMeasurement_Metric(IntPtr self);

        /// <summary>
        /// The metric value is a native pointer for the caller to wrap or read; no managed object
        /// is built here.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurement_MetricValue")]
        public static extern IntPtr QualityOfServiceMeasurement_MetricValue(IntPtr self);

        /// <summary>
        /// A raw pointer, not a managed string.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurement_SecureDeviceAddress")]
        public static extern IntPtr QualityOfServiceMeasurement_SecureDeviceAddress(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurement_Status")]
        public static extern uint QualityOfServiceMeasurement_Status(IntPtr self);
    }
}
