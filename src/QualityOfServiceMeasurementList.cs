/*
 * Fits a native measurement list into WrappedCachedList by supplying its three hooks: reading the
 * length, wrapping an element by index, and disposing the native list. The base class decides when
 * each hook runs.
 */
using System;
using UnityAOT;

namespace Multiplayer
{
    public class QualityOfServiceMeasurementList : WrappedCachedList<QualityOfServiceMeasurement>
    {
        public QualityOfServiceMeasurementList(IntPtr self) : base(self)
        {

        }

        public QualityOfServiceMeasurementList() { }

        protected override QualityOfServiceMeasurement CreateIthElement(int i)
        {
            // The int index is cast to uint, so a negative i would become a very large index. Each
            // call wraps the pointer from GetAt in a new measurement object.
            return new QualityOfServiceMeasurement(QualityOfServiceMeasurementListPlugin.QualityOfServiceMeasurementList_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            // Length comes from native code.
            Length = QualityOfServiceMeasurementListPlugin.QualityOfServiceMeasurementList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the native list held in m_Self.
            QualityOfServiceMeasurementListPlugin.QualityOfServiceMeasurementList_Dispose(m_Self);
        }
    }
}
