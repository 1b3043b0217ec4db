/*
 * Wraps one native quality-of-service measurement and reads its metric, value, device address and
 * status through QualityOfServiceMeasurementPlugin. Metric and Status are read from native code on
 * every access. MetricValue and SecureDeviceAddress are wrapped once and cached. While native code
 * returns a zero pointer for either, the cache stays null and the next read asks native code
 * again.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class QualityOfServiceMeasurement : IWrappedObject
    {
        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        public QualityOfServiceMeasurement(IntPtr self)
        {
            SetNativePtr(self);
        }

        public QualityOfServiceMeasurement()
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

        public QualityOfServiceMetric Metric
        {
            get
            {
                // Casts the native integer to QualityOfServiceMetric without checking its range.
                return (QualityOfServiceMetric)QualityOfServiceMeasurementPlugin.QualityOfServiceMeasurement_Metric(m_Self);
            }
        }

        public IPropertyValue MetricValue
        {
            get
            {
                // Only a non-zero pointer fills the cache. After a zero result the property
                // returns null and asks again on the next read.
                if (m_MetricValue == null)
                {
                    IntPtr x = QualityOfServiceMeasurementPlugin.QualityOfServiceMeasurement_MetricValue(m_Self);
                    if (x != IntPtr.Zero)
                    {
                        m_MetricValue = new IPropertyValue(x);
                    }
                }
                return m_MetricValue;
            }
        }

        public SecureDeviceAddress SecureDeviceAddress
        {
            get
            {
                // Same lazy caching as MetricValue: a zero native pointer gives null and is
                // retried on the next read.
                if (m_SecureDeviceAddress == null)
                {
                    IntPtr x = QualityOfServiceMeasurementPlugin.QualityOfServiceMeasurement_SecureDeviceAddress(m_Self);
                    if (x != IntPtr.Zero)
                    {
                        m_SecureDeviceAddress = new SecureDeviceAddress(x);
                    }
                }
                return m_SecureDeviceAddress;
            }
        }

        public QualityOfServiceMeasurementStatus Status
        {
            get
            {
                // Read fresh on every access, so it follows any change on the native side.
                return (QualityOfServiceMeasurementStatus)QualityOfServiceMeasurementPlugin.QualityOfServiceMeasurement_Status(m_Self);
            }
        }

        /*
         * instance variables
         */
        IntPtr m_Self;
        /// <summary>
        /// Cached value wrapper; null until a read gets a non-zero native pointer.
        /// </summary>
        IPropertyValue m_MetricValue;
        SecureDeviceAddress m_SecureDeviceAddress;
    }
}
