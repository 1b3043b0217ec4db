/*
 * Presents a native list as a lazy, read-only array. The first read of Length calls SetupLength,
 * which a subclass must answer by assigning Length through the protected setter; that value then
 * sizes the item cache and the built flags. The indexer calls CreateIthElement for an index only
 * on its first read and returns the kept element after that. Dispose, also run by the finalizer,
 * calls DisposeChild only while the native pointer is non-zero and then zeroes it, so a second
 * call skips it.
 */
using System;

namespace UnityAOT
{
    /// <summary>
    /// A read-only native list: its length is read once, and each element is built once on first
    /// read and kept. Dispose releases the native list through DisposeChild.
    /// </summary>
    public abstract class WrappedCachedList<T> : IWrappedObject, IDisposable
    {
        protected IntPtr m_Self;
        uint m_Length;
        bool m_HasLength;
        T[] m_Items;
        bool[] m_Built;

        protected WrappedCachedList()
        {
        }

        protected WrappedCachedList(IntPtr self)
        {
            m_Self = self;
        }

        ~WrappedCachedList()
        {
            Dispose();
        }

        public uint Length
        {
            get
            {
                if (!m_HasLength)
                {
                    SetupLength();
                    m_Items = new T[m_Length];
                    m_Built = new bool[m_Length];
                }
                return m_Length;
            }
            protected set
            {
                m_Length = value;
                m_HasLength = true;
            }
        }

        public T this[int i]
        {
            get
            {
                // Reading Length here is also what allocates m_Items and m_Built, so this check
                // must run before the flag lookup; with a Length of 3, index 3 throws.
                if (i < 0 || i >= Length)
                {
                    throw new IndexOutOfRangeException();
                }
                if (!m_Built[i])
                {
                    m_Items[i] = CreateIthElement(i);
                    m_Built[i] = true;
                }
                return m_Items[i];
            }
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                DisposeChild();
                m_Self = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        protected abstract T CreateIthElement(int i);
        protected abstract void SetupLength();
        protected abstract void DisposeChild();
    }
}
