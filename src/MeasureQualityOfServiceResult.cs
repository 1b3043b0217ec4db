/*
 * Holds a native quality-of-service measurement result and exposes its measurements as a whole
 * list or filtered by device address or by metric. Dispose and the finalizer both release the
 * native result through the Measurements_Dispose entry and then zero the pointer, so a second call
 * does nothing. Measurements is wrapped on first read and cached. The three lookup methods build a
 * new wrapper on each call and turn a zero native pointer into null.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MeasureQualityOfServiceResult : IWrappedObject, IDisposable
    {
        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        public MeasureQualityOfServiceResult(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MeasureQualityOfServiceResult()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        /// <summary>
        /// A result dropped without Dispose still gets released here. Dispose does not suppress
        /// finalization, so this finalizer may still run after Dispose, but it then finds m_Self
        /// zero and skips the native call.
        /// </summary>
        ~MeasureQualityOfServiceResult()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check makes Dispose repeatable: only the first call with a live pointer
            // reaches native code.
            if (m_Self != IntPtr.Zero)
            {
                MeasureQualityOfServiceResultPlugin.MeasureQualityOfServiceResult_Measurements_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        /*
         * Property definitions for fields accessed through runtimeclass
         */
        public QualityOfServiceMeasurementList Measurements
        {
            get
            {
                if (m_Measurements == null)
                {
                    // The list wrapper is created once from the native list pointer, and later
                    // reads return the same object.
                    m_Measurements = new QualityOfServiceMeasurementList(MeasureQualityOfServiceResultPlugin.MeasureQualityOfServiceResult_Measurements(m_Self));
                }
                return m_Measurements;
            }
        }

        /// <summary>
        /// The device address is passed as a raw native pointer. A zero result from native code
        /// becomes null instead of a wrapper around a zero pointer.
        /// </summary>
        public QualityOfServiceMeasurement GetMeasurement(IntPtr address, QualityOfServiceMetric metric)
        {
            IntPtr x = MeasureQualityOfServiceResultPlugin.MeasureQualityOfServiceResult_GetMeasurement(m_Self, address, metric);
            if (x == IntPtr.Zero)
            {
                return null;
            }
            return new QualityOfServiceMeasurement(x);
            
        }

        public QualityOfServiceMeasurementList GetMeasurementsForDevice(IntPtr address)
        {
            IntPtr x = MeasureQualityOfServiceResultPlugin.MeasureQualityOfServiceResult_GetMeasurementsForDevice(m_Self, address);
            if (x == IntPtr.Zero)
            {
                return null;
            }
            return new QualityOfServiceMeasurementList(x);

        }

        public QualityOfServiceMeasurementList GetMeasurementsForMetric(QualityOfServiceMetric metric)
        {
            IntPtr x = MeasureQualityOfServiceResultPlugin.MeasureQualityOfServiceResult_GetMeasurementsForMetric(m_Self, metric);
            if (x == IntPtr.Zero)
            {
                return null;
            }
            return new QualityOfServiceMeasurementList(x);

        }

        /*
         * instance variables
         */
        IntPtr m_Self;
        /// <summary>
        /// Cache for Measurements; it stays null until the property is first read.
        /// </summary>
        QualityOfServiceMeasurementList m_Measurements;
    }
}
