/*
 * Native entry points over a list of quality-of-service measurements: a length, indexed access and
 * release of the list.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    public class QualityOfServiceMeasurementListPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurementList_Length")]
        public static extern uint QualityOfServiceMeasurementList_Length(IntPtr self);

        /// <summary>
        /// Pair idx with the Length result to iterate; each element comes back as a raw native
        /// pointer, not a managed wrapper.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurementList_GetAt")]
        public static extern IntPtr QualityOfServiceMeasurementList_GetAt(IntPtr self, uint idx);

        [DllImport("Multiplayer", EntryPoint = "QualityOfServiceMeasurementList_Dispose")]
        public static extern void QualityOfServiceMeasurementList_Dispose(IntPtr self);
    }
}
