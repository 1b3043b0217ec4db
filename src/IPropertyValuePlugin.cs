/*
 * Declares the native Multiplayer entry points for reading one boxed property value, addressed by
 * the opaque pointer passed as self. Two queries return the value's kind and a numeric flag as raw
 * integers. Every other entry point returns the value as one primitive, struct or pointer type,
 * with no checking or conversion on the managed side.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    /// <summary>
    /// Native getters for a boxed property value. Each getter hands back its result as the declared
    /// managed type, using the runtime's default marshalling except where noted.
    /// </summary>
    public class IPropertyValuePlugin
    {
        /// <summary>
        /// The result is a plain int, not a bool, so the caller compares it with zero itself.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_IsNumericScalar")]
        public static extern int IPropertyValue_IsNumericScalar(IntPtr self);

        /// <summary>
        /// The kind comes back as a raw unsigned code; no managed enum is applied here.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_Type")]
        public static extern uint IPropertyValue_Type(IntPtr self);

        /// <summary>
        /// With no MarshalAs, a bool return uses the default four-byte Win32 BOOL marshalling, so
        /// the native side must return a 32-bit value; any nonzero value reads as true.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetBoolean")]
        public static extern bool IPropertyValue_GetBoolean(IntPtr self);

        /// <summary>
        /// A UTF-16 code unit, so the char is marshalled as two bytes, not as a one-byte ANSI char.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetChar16", CharSet = CharSet.Unicode)]
        public static extern Char IPropertyValue_GetChar16(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetDouble")]
        public static extern double IPropertyValue_GetDouble(IntPtr self);

        /// <summary>
        /// Guid is returned by value as a struct, so its 16-byte native layout must match the
        /// managed one.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetGuid")]
        public static extern Guid IPropertyValue_GetGuid(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetInt16")]
        public static extern short IPropertyValue_GetInt16(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetInt32")]
        public static extern Int32 IPropertyValue_GetInt32(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetInt64")]
        public static extern Int64 IPropertyValue_GetInt64(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetSingle")]
        public static extern Single IPropertyValue_GetSingle(IntPtr self);

        /// <summary>
        /// Only a raw pointer comes back, and the caller must convert it to a managed string.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetString")]
        public static extern IntPtr IPropertyValue_GetString(IntPtr self);

        /// <summary>
        /// TimeSpan is a struct holding one 64-bit tick count, so the native value is read as that
        /// count.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetTimeSpan")]
        public static extern TimeSpan IPropertyValue_GetTimeSpan(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetUInt16")]
        public static extern UInt16 IPropertyValue_GetUInt16(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetUInt32")]
        public static extern UInt32 IPropertyValue_GetUInt32(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetUInt64")]
        public static extern UInt64 IPropertyValue_GetUInt64(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "IPropertyValue_GetUInt8")]
        public static extern Byte IPropertyValue_GetUInt8(IntPtr self);
    }
}
