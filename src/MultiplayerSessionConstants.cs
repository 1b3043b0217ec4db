/*
 * Wraps two native objects that hold a session's fixed settings. MultiplayerSessionConstants is
 * reached through MultiplayerSession.SessionConstants and is read-only apart from
 * SetMaxMembersInSession. MultiplayerSessionCapabilities is built by Create, filled through its
 * setters and handed to MultiplayerSession.SetSessionCapabilities. Both read each value from
 * native code through m_Self, turn native flags into bool by comparing them with 1, and release
 * their handle once, in Dispose or the finalizer.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    /// <summary>
    /// Wraps a session's native constants object and owns the handle held in m_Self until Dispose
    /// releases it.
    /// </summary>
    public class MultiplayerSessionConstants : IWrappedObject, IDisposable
    {
        /// <summary>
        /// Zero means no native object; Dispose resets it so that a second Dispose or the finalizer
        /// does nothing.
        /// </summary>
        private IntPtr m_Self;
        /// <summary>
        /// Passed by ref to Utils.MarshalCachedString as the storage for CustomConstantsJson;
        /// MeasurementServerAddressesJson has its own field on the next line.
        /// </summary>
        private string m_CustomConstantsJson;
        private string m_MeasurementServerAddressesJson;

        /// <summary>
        /// The only setter on this type, it changes the native constants in place through the
        /// handle.
        /// </summary>
        public void SetMaxMembersInSession(uint val) { MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_SetMaxMembersInSession(m_Self, val); }

        /// <summary>
        /// Only a native 1 reads as true; 0, 2 or any other value gives false, and the same rule
        /// holds for every flag getter below.
        /// </summary>
        public bool      CapabilitiesConnectivity { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_CapabilitiesConnectivity(m_Self) == 1; } }
        public bool      CapabilitiesGameplay { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_CapabilitiesGameplay(m_Self) == 1; } }
        public bool      CapabilitiesLarge { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_CapabilitiesLarge(m_Self) == 1; } }
        public bool      CapabilitiesSuppressPresenceActivityCheck { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_CapabilitiesSuppressPresenceActivityCheck(m_Self) == 1; } }
        public bool      ClientMatchmakingCapable { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_ClientMatchmakingCapable(m_Self) == 1; } }
        public string    CustomConstantsJson { get { return Utils.MarshalCachedString(ref m_CustomConstantsJson, () => { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_CustomConstantsJson(m_Self); }); } }
        public bool      EnableMetricsBandwidthDown { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_EnableMetricsBandwidthDown(m_Self) == 1; } }
        public bool      EnableMetricsBandwidthUp { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_EnableMetricsBandwidthUp(m_Self) == 1; } }
        public bool      EnableMetricsCustom { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_EnableMetricsCustom(m_Self) == 1; } }
        public bool      EnableMetricsLatency { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_EnableMetricsLatency(m_Self) == 1; } }
        /// <summary>
        /// InitiatorXboxUserIds, ManagedInitialization and the two requirement getters wrap the
        /// returned handle without a zero check and build a new wrapper on each read.
        /// </summary>
        public InitiatorXboxUserIdsList InitiatorXboxUserIds { get { return new InitiatorXboxUserIdsList(MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_InitiatorXboxUserIds(m_Self)); } }
        public MultiplayerManagedInitialization ManagedInitialization { get { return new MultiplayerManagedInitialization(MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_ManagedInitialization(m_Self)); } }
        public uint      MaxMembersInSession { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MaxMembersInSession(m_Self); } }
        public string    MeasurementServerAddressesJson { get { return Utils.MarshalCachedString(ref m_MeasurementServerAddressesJson, () => { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MeasurementServerAddressesJson(m_Self); }); } }
        public long      MemberInactiveTimeout { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MemberInactiveTimeout(m_Self); } }
        public long      MemberReadyTimeout { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MemberReadyTimeout(m_Self); } }
        public long      MemberReservationTimeout { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MemberReservationTimeout(m_Self); } }
        /// <summary>
        /// The native number is cast straight to the enum, so a number with no named member still
        /// comes through as that number.
        /// </summary>
        public MultiplayerSessionVisibility MultiplayerSessionVisibility { get { return (MultiplayerSessionVisibility)MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_MultiplayerSessionVisibility(m_Self); } }
        public MultiplayerPeerToHostRequirements PeerToHostRequirements { get { return new MultiplayerPeerToHostRequirements(MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_PeerToHostRequirements(m_Self)); } }
        public MultiplayerPeerToPeerRequirements PeerToPeerRequirements { get { return new MultiplayerPeerToPeerRequirements(MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_PeerToPeerRequirements(m_Self)); } }
        public long      SessionEmptyTimeout { get { return MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_SessionEmptyTimeout(m_Self); } }

        /// <summary>
        /// Takes ownership of self; MultiplayerSession.SessionConstants builds one of these on
        /// every read.
        /// </summary>
        public MultiplayerSessionConstants(IntPtr self) { SetNativePtr(self); }

        /// <summary>
        /// Leaves the handle zero, so until SetNativePtr is called every getter passes zero to
        /// native code.
        /// </summary>
        public MultiplayerSessionConstants()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the handle without releasing any handle already held.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// Releases the native constants when a wrapper that was never disposed is collected.
        /// </summary>
        ~MultiplayerSessionConstants()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Checked and then reset, so only the first Dispose, explicit or from the finalizer,
            // releases the handle.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Wraps a native capabilities object, made by Create and handed to
    /// MultiplayerSession.SetSessionCapabilities.
    /// </summary>
    public class MultiplayerSessionCapabilities : IWrappedObject, IDisposable
    {
        /// <summary>
        /// Zero until Create or the IntPtr constructor supplies a handle.
        /// </summary>
        private IntPtr m_Self;

        /// <summary>
        /// Unlike MultiplayerSession.Create, there is no zero check: a zero native handle still
        /// gives a wrapper, and that wrapper's Dispose then does nothing.
        /// </summary>
        public static MultiplayerSessionCapabilities Create()
        {
            return new MultiplayerSessionCapabilities(MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_Create());
        }

        /// <summary>
        /// Each setter passes the bool straight to native code, while the getter reads a native 1
        /// back as true and anything else as false.
        /// </summary>
        public bool ClientMatchmaking { get { return MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_ClientMatchmaking(m_Self) == 1; } set { MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SetClientMatchmaking(m_Self, value); } }
        public bool Connectivity { get { return MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_Connectivity(m_Self) == 1; } set { MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SetConnectivity(m_Self, value); } }
        public bool Gameplay { get { return MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_Gameplay(m_Self) == 1; } set { MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SetGameplay(m_Self, value); } }
        public bool Large { get { return MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_Large(m_Self) == 1; } set { MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SetLarge(m_Self, value); } }
        public bool SuppressPresenceActivityCheck { get { return MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SuppressPresenceActivityCheck(m_Self) == 1; } set { MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_SetSuppressPresenceActivityCheck(m_Self, value); } }

        public MultiplayerSessionCapabilities(IntPtr self) { SetNativePtr(self); }

        public MultiplayerSessionCapabilities()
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

        ~MultiplayerSessionCapabilities()
        {
            Dispose();
        }

        /// <summary>
        /// MultiplayerSession.SetSessionCapabilities takes only the handle, so disposing first
        /// leaves m_Self zero and the session would then receive a zero handle.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionCapabilitiesPlugin.MultiplayerSessionCapabilities_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
