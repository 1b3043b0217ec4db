/*
 * Wraps a native secure device socket description. SecureDeviceSocketDescriptionPlugin declares
 * the entry points, and SecureDeviceSocketDescription calls them with its stored handle. The
 * allowed usages, bound port range bounds and IP protocol are read from native on every access.
 * Only Name goes through Utils.MarshalCachedString. The handle is disposed once, from Dispose or
 * the finalizer.
 */
using System;
using UnityPlugin;

namespace Multiplayer
{
    public class SecureDeviceSocketDescriptionPlugin
    {
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_AllowedUsages")]
        public static extern uint SecureDeviceSocketDescription_AllowedUsages(System.IntPtr self);

        /// <summary>
        /// The bound port range comes from two separate calls, so the wrapper reads lower and upper
        /// independently and never compares them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_BoundPortRangeLower")]
        public static extern uint SecureDeviceSocketDescription_BoundPortRangeLower(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_BoundPortRangeUpper")]
        public static extern uint SecureDeviceSocketDescription_BoundPortRangeUpper(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_IpProtocol")]
        public static extern uint SecureDeviceSocketDescription_IpProtocol(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_Name")]
        public static extern System.IntPtr SecureDeviceSocketDescription_Name(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceSocketDescription_Dispose")]
        public static extern void SecureDeviceSocketDescription_Dispose(System.IntPtr self);
    }

    public class SecureDeviceSocketDescription : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private String m_Name;

        public SecureDeviceSocketUsage AllowedUsages
        {
            get
            {
                // Cast from the native uint to SecureDeviceSocketUsage without a range check.
                return (Multiplayer.SecureDeviceSocketUsage)SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_AllowedUsages(m_Self);
            }
        }
        public uint BoundPortRangeLower
        {
            get
            {
                return SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_BoundPortRangeLower(m_Self);
            }
        }
        public uint BoundPortRangeUpper
        {
            get
            {
                return SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_BoundPortRangeUpper(m_Self);
            }
        }
        public SecureIpProtocol IpProtocol
        {
            get
            {
                // The native protocol number is cast to SecureIpProtocol on each read.
                return (Multiplayer.SecureIpProtocol)SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_IpProtocol(m_Self);
            }
        }
        public String Name
        {
            get
            {
                // The only string property here; its field is passed by reference so the helper
                // can keep the marshaled result.
                return Utils.MarshalCachedString(ref m_Name, () =>
                {
                    return SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_Name(m_Self);
                });
            }
        }
        public SecureDeviceSocketDescription(IntPtr self)
        {
            SetNativePtr(self);
        }
        public SecureDeviceSocketDescription()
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
        /// <summary>
        /// Runs Dispose on collection; since Dispose zeroes m_Self, a handle the caller already
        /// disposed is not disposed again.
        /// </summary>
        ~SecureDeviceSocketDescription()
        {
            Dispose();
        }
        public void Dispose()
        {
            // A zero handle, from the default constructor or an earlier Dispose, skips the native
            // call.
            if (m_Self != IntPtr.Zero)
            {
                SecureDeviceSocketDescriptionPlugin.SecureDeviceSocketDescription_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
