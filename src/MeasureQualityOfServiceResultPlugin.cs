/*
 * Declares the P/Invoke entry points into the native Multiplayer library that back
 * MeasureQualityOfServiceResult and its measurement lists. Each function takes the native result
 * pointer as self, and list or measurement pointers come back as IntPtr for the managed classes to
 * wrap.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MeasureQualityOfServiceResultPlugin
    {
        [DllImport("Multiplayer")]
        public extern static IntPtr MeasureQualityOfServiceResult_Measurements(IntPtr self);

        /// <summary>
        /// Length and GetAt expose the native measurement list by an unsigned index.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static UInt32 MeasureQualityOfServiceResult_Measurements_Length(IntPtr self);

        [DllImport("Multiplayer")]
        public extern static IntPtr MeasureQualityOfServiceResult_Measurements_GetAt(IntPtr self, UInt32 idx);

        /// <summary>
        /// Releases the native result given as self; MeasureQualityOfServiceResult.Dispose calls
        /// it.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static void MeasureQualityOfServiceResult_Measurements_Dispose(IntPtr self);

        /// <summary>
        /// The managed wrapper turns a zero pointer returned here into null.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static IntPtr MeasureQualityOfServiceResult_GetMeasurement(IntPtr self, IntPtr address, QualityOfServiceMetric metric);

        [DllImport("Multiplayer")]
        public extern static IntPtr MeasureQualityOfServiceResult_GetMeasurementsForDevice(IntPtr self, IntPtr address);

        [DllImport("Multiplayer")]
        public extern static IntPtr MeasureQualityOfServiceResult_GetMeasurementsForMetric(IntPtr self, QualityOfServiceMetric metric);
    }
}
