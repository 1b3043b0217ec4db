/*
 * A static front end for native quality-of-service probing: set up probing, publish or clear a
 * private payload, and start an asynchronous measurement. MeasureQualityOfServiceAsync follows the
 * same pattern as tunnel creation. A GetObjectAsyncOp holds the callback, its handle goes to
 * native code as user data, and ObjectMeasureQualityOfServiceAsyncThunk completes that op with the
 * native result pointer and frees the handle. Addresses, metrics and the payload are raw pointers
 * with separate counts, and the managed side checks none of them.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class QualityOfService
    {
        public static void ClearPrivatePayload()
        {
            QualityOfServicePlugin.QualityOfService_ClearPrivatePayload();
        }

        /// <summary>
        /// The two flags reach native code as one-byte booleans, because of the I1 marshalling on
        /// the plugin declaration.
        /// </summary>
        public static void ConfigureQualityOfService(UInt32 maxSimultaneousProbeConnections, Boolean rainSystemBandwidthUp, Boolean rainSystemBandwidthDown)
        {
            QualityOfServicePlugin.QualityOfService_ConfigureQualityOfService(maxSimultaneousProbeConnections, rainSystemBandwidthUp, rainSystemBandwidthDown);
        }

        /// <summary>
        /// The payload pointer and its size go to native code just as the caller gives them.
        /// </summary>
        public static void PublishPrivatePayload(IntPtr payload, UInt32 payloadSize)
        {
            QualityOfServicePlugin.QualityOfService_PublishPrivatePayload(payload, payloadSize);
        }

        /// <summary>
        /// Unlike CreateSecureTunnelAsync, the callback has no default here. Validate gets the
        /// native Boolean that tells whether the measurement was started.
        /// </summary>
        public static GetObjectAsyncOp<MeasureQualityOfServiceResult> MeasureQualityOfServiceAsync(IntPtr addresses, Int32 numAddresses, IntPtr metrics, Int32 numMetrics, UInt32 timeoutInMilliseconds, UInt32 numberOfProbes, GetObjectAsyncOp<MeasureQualityOfServiceResult>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<MeasureQualityOfServiceResult> ret = new GetObjectAsyncOp<MeasureQualityOfServiceResult>(callback);
            return ret.Validate(QualityOfServicePlugin.QualityOfService_MeasureQualityOfServiceAsync(addresses, numAddresses, metrics, numMetrics, timeoutInMilliseconds, numberOfProbes, ObjectMeasureQualityOfServiceAsyncThunk, ret.GetHandle()));
        }

        /*
         * internal call-ins from the dll's
         */

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectMeasureQualityOfServiceAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // userData is the op's handle from ret.GetHandle(); a null result means no op is
                // left to complete.
                GetObjectAsyncOp<MeasureQualityOfServiceResult> self = AsyncOp<GetObjectAsyncOp<MeasureQualityOfServiceResult>>.GetMyObject(userData);
                if (self != null)
                {
                    self.Complete(result, lresult);
                    // The handle is released only after Complete has handed the result pointer to
                    // the op.
                    self.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // Catching here keeps a managed exception from escaping into the native caller;
                // the formatted text goes to the native log.
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }
    }

    public class QualityOfServicePlugin
    {
        [DllImport("Multiplayer")]
        public extern static void QualityOfService_ClearPrivatePayload();

        /// <summary>
        /// I1 marshals each Boolean as a single byte rather than the default four-byte Win32 BOOL.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static void QualityOfService_ConfigureQualityOfService(UInt32 maxSimultaneousProbeConnections, [MarshalAs(UnmanagedType.I1)]Boolean rainSystemBandwidthUp, [MarshalAs(UnmanagedType.I1)]Boolean rainSystemBandwidthDown);

        [DllImport("Multiplayer")]
        public extern static void QualityOfService_PublishPrivatePayload(IntPtr payload, UInt32 payloadSize);

        /// <summary>
        /// The Boolean returned here is what MeasureQualityOfServiceAsync passes to Validate.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static Boolean QualityOfService_MeasureQualityOfServiceAsync(IntPtr addresses, Int32 numAddresses, IntPtr metrics, Int32 numMetrics, UInt32 timeoutInMilliseconds, UInt32 numberOfProbes, ObjectResultCallback callback, IntPtr userData);
    }
}
