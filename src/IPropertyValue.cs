/*
 * Wraps a native property-value pointer and reads typed values out of it through the
 * IPropertyValuePlugin entry points. Each getter hands the stored pointer straight to a native
 * call. Nothing is cached and the managed side does no type check, so a caller can read Type first
 * to choose the matching Get method. A wrapper built with the parameterless constructor holds
 * IntPtr.Zero until SetNativePtr is called.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class IPropertyValue : IWrappedObject
    {
        /// <summary>
        /// Returns the raw native pointer, which is IntPtr.Zero for a wrapper built with the
        /// parameterless constructor and not yet given a pointer.
        /// </summary>
        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        public IPropertyValue(IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Leaves the wrapper empty. Every getter passes m_Self to native code without checking it,
        /// so SetNativePtr has to run before any value is read.
        /// </summary>
        public IPropertyValue()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        /*
         * Property definitions for fields accessed through runtimeclass
         */
        public bool IsNumericScalar
        {
            get
            {
                // The native call returns an integer flag. Only exactly 1 reads as true; 0 or any
                // other value reads as false.
                return IPropertyValuePlugin.IPropertyValue_IsNumericScalar(m_Self) == 1;
            }
        }

        public PropertyType Type
        {
            get
            {
                // Casts the native integer straight to PropertyType with no range check, so an
                // unknown native value gives an unnamed enum value.
                return (PropertyType)IPropertyValuePlugin.IPropertyValue_Type(m_Self);
            }
        }

        /*
         * Property definitions for fields accessed through runtimestruct
         */
        public Boolean GetBoolean()
        {
            return IPropertyValuePlugin.IPropertyValue_GetBoolean(m_Self);
        }
        public Char GetChar16()
        {
            return IPropertyValuePlugin.IPropertyValue_GetChar16(m_Self);
        }
        public Double GetDouble()
        {
            return IPropertyValuePlugin.IPropertyValue_GetDouble(m_Self);
        }
        public Guid GetGuid()
        {
            return IPropertyValuePlugin.IPropertyValue_GetGuid(m_Self);
        }
        public Int16 GetInt16()
        {
            return IPropertyValuePlugin.IPropertyValue_GetInt16(m_Self);
        }
        public Int32 GetInt32()
        {
            return IPropertyValuePlugin.IPropertyValue_GetInt32(m_Self);
        }
        public Int64 GetInt64()
        {
            return IPropertyValuePlugin.IPropertyValue_GetInt64(m_Self);
        }
        public Single GetSingle()
        {
            return IPropertyValuePlugin.IPropertyValue_GetSingle(m_Self);
        }
        public String GetString()
        {
            // The native string is not returned directly. Utils.MarshalString runs the lambda to
            // get it from native code and does the conversion to a managed String.
            return Utils.MarshalString(() =>
                {
                    return IPropertyValuePlugin.IPropertyValue_GetString(m_Self);
                });
        }
        public TimeSpan GetTimeSpan()
        {
            return IPropertyValuePlugin.IPropertyValue_GetTimeSpan(m_Self);
        }
        public UInt16 GetUInt16()
        {
            return IPropertyValuePlugin.IPropertyValue_GetUInt16(m_Self);
        }
        public UInt32 GetUInt32()
        {
            return IPropertyValuePlugin.IPropertyValue_GetUInt32(m_Self);
        }
        public UInt64 GetUInt64()
        {
            return IPropertyValuePlugin.IPropertyValue_GetUInt64(m_Self);
        }
        public Byte GetUInt8()
        {
            return IPropertyValuePlugin.IPropertyValue_GetUInt8(m_Self);
        }

        /*
         * instance variables
         */
        IntPtr m_Self;
    }
}
