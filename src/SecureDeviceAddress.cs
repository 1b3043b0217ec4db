/*
 * Models a secure device address as a native handle with managed flags for validity and locality.
 * Addresses come from this device, a base64 string, a dedicated server host name or address, or an
 * existing pointer. The base64 and pointer constructors and SetNativePtr decide IsLocal by
 * comparing the handle with one shared static local handle. Equality, ordering, == and != all rest
 * on the native compare entry point returning 0, and GetHashCode uses the native string form.
 * SecureDeviceAddressPlugin declares the native entry points and passes strings as UTF-16.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class SecureDeviceAddress : UnityAOT.IWrappedObject, IDisposable, IComparable<SecureDeviceAddress>, IEquatable<SecureDeviceAddress>
    {
        private IntPtr m_internalSda;

        private static IntPtr m_localSda;

        private bool m_IsLocalSda;

        /// <summary>
        /// Starts true, so any constructor that fails to get a handle leaves the instance invalid.
        /// </summary>
        private bool m_Invalid = true;

        /// <summary>
        /// Creates the address of this device. The handle is this instance's own; the shared local
        /// handle used by InternalCheckIsLocal is made apart from it.
        /// </summary>
        public SecureDeviceAddress()
        {
            m_IsLocalSda = true;
            m_Invalid = false;
            m_internalSda = SecureDeviceAddressPlugin.SecureDeviceAddress_Create();
        }

        public SecureDeviceAddress(string remoteMachineSdaBase64)
        {
            // A zero handle from the native parse leaves m_Invalid true and IsLocal false, and
            // skips the local check.
            m_internalSda = SecureDeviceAddressPlugin.SecureDeviceAddress_Create_Base64(remoteMachineSdaBase64);
            if (m_internalSda != IntPtr.Zero)
            {
                m_Invalid = false;
                InternalCheckIsLocal();
            }
        }

        ~SecureDeviceAddress()
        {
            Dispose();
        }

        /// <summary>
        /// Returns null when native creation fails. The local handle made by the default constructor
        /// is released first. IsLocal is cleared because that constructor marks the instance local.
        /// </summary>
        public static SecureDeviceAddress CreateDedicatedServerAddress(string hostnameOrAddress)
        {
            SecureDeviceAddress sda = new SecureDeviceAddress();
            SecureDeviceAddressPlugin.SecureDeviceAddress_Dispose(sda.m_internalSda);
            sda.m_internalSda = SecureDeviceAddressPlugin.SecureDeviceAddress_Create_DedicatedServerAddress(hostnameOrAddress);
            if (sda.m_internalSda == IntPtr.Zero)
            {
                return null;
            }
            sda.m_IsLocalSda = false;
            sda.m_Invalid = false;
            return sda;
        }

        public bool IsLocal
        {
            get
            {
                return m_IsLocalSda;
            }
        }

        public bool IsValid
        {
            get
            {
                return !m_Invalid;
            }
        }

        public bool IsInvalid
        {
            get
            {
                return m_Invalid;
            }
        }

        public override string ToString()
        {
            if (m_internalSda != IntPtr.Zero)
            {
                // Returns null when either the handle or the native string pointer is zero. The
                // managed copy must be taken before the same pointer is passed to its dispose
                // entry point.
                IntPtr stringPtr = SecureDeviceAddressPlugin.SecureDeviceAddress_ToString(m_internalSda);
                if (stringPtr != IntPtr.Zero)
                {
                    var result = Marshal.PtrToStringUni(stringPtr);
                    SecureDeviceAddressPlugin.SecureDeviceAddress_ToString_Dispose(stringPtr);
                    return result;
                }
            }

            return null;
        }

        public SecureDeviceAddress(IntPtr sda)
        {
            // A zero pointer leaves the instance invalid, non-local and without a handle;
            // otherwise the instance takes the pointer and later passes it to native dispose.
            if (sda != IntPtr.Zero)
            {
                m_internalSda = sda;
                m_Invalid = false;
                InternalCheckIsLocal();
            }
        }

        public void SetNativePtr(IntPtr self)
        {
            // Replaces the handle and recomputes IsLocal, but leaves m_Invalid as it was.
            m_internalSda = self;
            InternalCheckIsLocal();
        }

        public IntPtr GetNativePtr()
        {
            return m_internalSda;
        }

        public void Dispose()
        {
            // Also runs from the finalizer; clearing m_internalSda makes GetNativePtr return zero
            // and ToString return null afterward.
            SecureDeviceAddressPlugin.SecureDeviceAddress_Dispose(m_internalSda);
            m_internalSda = IntPtr.Zero;
        }

        public bool Equals(SecureDeviceAddress other)
        {
            // Equal exactly when the native compare returns 0; a null argument gets 1 from
            // CompareTo, so Equals(null) is false.
            int result = CompareTo(other);
            if (result == 0)
            {
                return true;
            }
            return false;
        }

        public override bool Equals(System.Object other)
        {
            if (other == null)
            {
                return false;
            }

            var sda = other as Multiplayer.SecureDeviceAddress;
            if (sda == null)
            {
                return false;
            }
            return Equals(sda);
        }

        public static bool operator ==(SecureDeviceAddress sda1, SecureDeviceAddress sda2)
        {
            // Casting to object avoids calling this operator recursively. Object.Equals then
            // returns true only when both are null, so null == null is true and address == null is
            // false.
            if (null == (object)sda1 || null == (object)sda2)
            {
                return Object.Equals(sda1, sda2);
            }
            return sda1.Equals(sda2);
        }

        public static bool operator !=(SecureDeviceAddress sda1, SecureDeviceAddress sda2)
        {
            // Here sda1 == null calls the overloaded == above, which handles nulls by casting to
            // object.
            if (sda1 == null || sda2 == null)
            {
                return !Object.Equals(sda1, sda2);
            }
            return !(sda1.Equals(sda2));
        }

        public override int GetHashCode()
        {
            // An invalid or disposed address has no string form and hashes to 0.
            return ToString()?.GetHashCode() ?? 0;
        }

        public int CompareTo(SecureDeviceAddress other)
        {
            // A null argument sorts before any address: returning 1 means this instance is
            // greater.
            if (null == (object)other)
            {
                return 1;
            }
            return SecureDeviceAddressPlugin.SecureDeviceAddress_Compare(m_internalSda, other.m_internalSda);
        }

        /// <summary>
        /// Creates the shared local handle the first time it is needed, then sets the flag from the
        /// compare alone, so a remote handle given to a local instance clears it.
        /// </summary>
        private void InternalCheckIsLocal()
        {
            if (m_localSda == IntPtr.Zero)
            {
                m_localSda = SecureDeviceAddressPlugin.SecureDeviceAddress_Create();
            }

            m_IsLocalSda = SecureDeviceAddressPlugin.SecureDeviceAddress_Compare(m_localSda, m_internalSda) == 0;
        }
    }

    internal class SecureDeviceAddressPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_Create")]
        public static extern IntPtr SecureDeviceAddress_Create();

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_Create_Base64")]
        public static extern IntPtr SecureDeviceAddress_Create_Base64([MarshalAs(UnmanagedType.LPWStr)] string sda_base64);

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_Create_DedicatedServerAddress")]
        public static extern IntPtr SecureDeviceAddress_Create_DedicatedServerAddress([MarshalAs(UnmanagedType.LPWStr)] string sda_base64);

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_Dispose")]
        public static extern void SecureDeviceAddress_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_ToString")]
        public static extern IntPtr SecureDeviceAddress_ToString(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_ToString_Dispose")]
        public static extern void SecureDeviceAddress_ToString_Dispose(IntPtr oldString);

        [DllImport("Multiplayer", EntryPoint = "SecureDeviceAddress_Compare")]
        public static extern int SecureDeviceAddress_Compare(IntPtr self, IntPtr other);
    }
}
