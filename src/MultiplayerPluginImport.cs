/*
 * Declares the raw P/Invoke entry points into the native Multiplayer library for five object
 * kinds: managed initialization settings, peer-to-host requirements, peer-to-peer requirements,
 * quality-of-service measurements and session capabilities. Every getter and setter takes the
 * native object handle as its first argument. Each group has a Dispose entry that releases that
 * handle. Nothing here tracks ownership, so a handle must not be used after it has been passed to
 * its Dispose function. Flag-like getters return int, and the string getters return raw pointers
 * that the caller has to convert to managed strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class MultiplayerManagedInitializationPlugin
    {
        /// <summary>
        /// Flag results come back as int, not bool. The session wrappers compare such values with
        /// 1, so any nonzero value other than 1 would read as false there.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern int MultiplayerManagedInitialization_AutoEvaluate(IntPtr self);
        /// <summary>
        /// Timeouts arrive as raw Int64 values, and no unit conversion is applied on this side.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerManagedInitialization_EvaluationTimeout(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerManagedInitialization_JoinTimeout(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern int MultiplayerManagedInitialization_ManagedInitializationSet(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerManagedInitialization_MeasurementTimeout(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern uint MultiplayerManagedInitialization_MembersNeededToStart(IntPtr self);

        /// <summary>
        /// Releases the native initialization object. Calling any of the getters above with the
        /// same handle afterwards is not allowed.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern void MultiplayerManagedInitialization_Dispose(IntPtr self);
    }

    public class MultiplayerPeerToHostRequirementsPlugin
    {
        /// <summary>
        /// Bandwidth limits are unsigned 64-bit values in kilobits per second, so zero is the
        /// smallest value they can report.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern UInt64 MultiplayerPeerToHostRequirements_BandwidthDownMinimumInKilobitsPerSecond(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern UInt64 MultiplayerPeerToHostRequirements_BandwidthUpMinimumInKilobitsPerSecond(IntPtr self);
        /// <summary>
        /// The host selection metric is returned as a plain uint and is not mapped to an enum here.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern uint MultiplayerPeerToHostRequirements_HostSelectionMetric(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerPeerToHostRequirements_LatencyMaximum(IntPtr self);

        /// <summary>
        /// Releases the peer-to-host requirements object behind the handle.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern void MultiplayerPeerToHostRequirements_Dispose(IntPtr self);
    }

    public class MultiplayerPeerToPeerRequirementsPlugin
    {
        [DllImport("Multiplayer")]
        public static extern UInt64 MultiplayerPeerToPeerRequirements_BandwidthMinimumInKilobitsPerSecond(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerPeerToPeerRequirements_LatencyMaximum(IntPtr self);

        [DllImport("Multiplayer")]
        public static extern void MultiplayerPeerToPeerRequirements_Dispose(IntPtr self);
    }

    public class MultiplayerQualityOfServiceMeasurementsPlugin
    {
        /// <summary>
        /// Both strings are marshalled as null-terminated UTF-16 (LPWStr), and latency is passed as
        /// a TimeSpan value. The returned handle is released through
        /// MultiplayerQualityOfServiceMeasurements_Dispose.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern IntPtr MultiplayerQualityOfServiceMeasurements_Create([MarshalAs(UnmanagedType.LPWStr)] string memberDeviceToken, TimeSpan latency, UInt64 bandwidthDownInKilobitsPerSecond, UInt64 bandwidthUpInKilobitsPerSecond, [MarshalAs(UnmanagedType.LPWStr)]string customJson);

        [DllImport("Multiplayer")]
        public static extern UInt64 MultiplayerQualityOfServiceMeasurements_BandwidthDownInKilobitsPerSecond(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern UInt64 MultiplayerQualityOfServiceMeasurements_BandwidthUpInKilobitsPerSecond(IntPtr self);
        /// <summary>
        /// CustomJson and MemberDeviceToken return a pointer to native string data rather than a
        /// managed string, so the caller must convert it before use.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern IntPtr MultiplayerQualityOfServiceMeasurements_CustomJson(IntPtr self);
        /// <summary>
        /// Latency is read back as Int64 even though Create takes a TimeSpan, so the stored value
        /// and the constructor argument have different types.
        /// </summary>
        [DllImport("Multiplayer")]
        public static extern Int64 MultiplayerQualityOfServiceMeasurements_Latency(IntPtr self);
        [DllImport("Multiplayer")]
        public static extern IntPtr MultiplayerQualityOfServiceMeasurements_MemberDeviceToken(IntPtr self);

        [DllImport("Multiplayer")]
        public static extern void MultiplayerQualityOfServiceMeasurements_Dispose(IntPtr self);
    }

    public class MultiplayerSessionCapabilitiesPlugin
    {
            /// <summary>
            /// Creates a native capabilities object. The Set calls below then change its flags
            /// through the returned handle.
            /// </summary>
            [DllImport("Multiplayer")]
            public static extern IntPtr MultiplayerSessionCapabilities_Create();

            /// <summary>
            /// Each setter marshals bool as a single byte (UnmanagedType.I1) instead of the default
            /// four-byte Win32 BOOL, so the native side receives one byte holding 0 or 1.
            /// </summary>
            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_SetClientMatchmaking(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_SetConnectivity(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_SetGameplay(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_SetLarge(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_SetSuppressPresenceActivityCheck(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

            /// <summary>
            /// The matching getters hand the same flags back as int rather than bool, so callers
            /// must compare the result themselves.
            /// </summary>
            [DllImport("Multiplayer")]
            public static extern int MultiplayerSessionCapabilities_ClientMatchmaking(IntPtr self);

            [DllImport("Multiplayer")]
            public static extern int MultiplayerSessionCapabilities_Connectivity(IntPtr self);

            [DllImport("Multiplayer")]
            public static extern int MultiplayerSessionCapabilities_Gameplay(IntPtr self);

            [DllImport("Multiplayer")]
            public static extern int MultiplayerSessionCapabilities_Large(IntPtr self);

            [DllImport("Multiplayer")]
            public static extern int MultiplayerSessionCapabilities_SuppressPresenceActivityCheck(IntPtr self);

            /// <summary>
            /// Releases the capabilities object. After this, the handle is not valid for any of the
            /// Set or get calls above.
            /// </summary>
            [DllImport("Multiplayer")]
            public static extern void MultiplayerSessionCapabilities_Dispose(IntPtr self);
    }
}
