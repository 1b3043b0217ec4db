/*
 * Wraps the native session-change event args that the manager's session-changed thunk receives,
 * and reads the branch, change number and session reference through the native getters. The
 * wrapper releases its pointer through the native Dispose, either when called directly or from the
 * finalizer, and then zeroes it.
 */
namespace Multiplayer
{
    using System;
    using UnityAOT;
    using UnityPlugin;

    public class RealTimeActivityMultiplayerSessionChangeEventArgs : IWrappedObject, IDisposable
    {
        private IntPtr m_Self = IntPtr.Zero;

        private string m_Branch = null;

        private ServicesMultiplayerSessionReference m_SessionReference = null;

        #region Properties
        public string Branch
        {
            // The native getter runs inside Utils.MarshalCachedString, which receives m_Branch by
            // reference and the getter as a lambda.
            get { return Utils.MarshalCachedString(ref m_Branch, () => RealTimeActivityMultiplayerSessionChangeEventArgsPlugin.RealTimeActivityMultiplayerSessionChangeEventArgs_Branch(m_Self)); }
        }

        public UInt64 ChangeNumber
        {
            // Not cached: each read makes a native call.
            get { return RealTimeActivityMultiplayerSessionChangeEventArgsPlugin.RealTimeActivityMultiplayerSessionChangeEventArgs_ChangeNumber(m_Self); }
        }

        public ServicesMultiplayerSessionReference SessionReference
        {
            get 
            {
                // A zero pointer leaves the field null, so the property returns null and the next
                // read asks the native side again.
                if ((m_SessionReference == null))
                {
                    IntPtr _result = RealTimeActivityMultiplayerSessionChangeEventArgsPlugin.RealTimeActivityMultiplayerSessionChangeEventArgs_SessionReference(m_Self);
                    if ((_result != IntPtr.Zero))
                    {
                        m_SessionReference = new ServicesMultiplayerSessionReference(_result);
                    }
                }
                return m_SessionReference;
            }
        }
        #endregion

        #region Constructors
        public RealTimeActivityMultiplayerSessionChangeEventArgs(IntPtr self)
        {
            this.SetNativePtr(self);
        }

        /// <summary>
        /// The pointer stays zero, so Dispose releases nothing.
        /// </summary>
        public RealTimeActivityMultiplayerSessionChangeEventArgs()
        {
            m_Self = IntPtr.Zero;
        }
        #endregion

        #region IWrappedObject
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }
        #endregion

        #region IDisposable
        ~RealTimeActivityMultiplayerSessionChangeEventArgs()
        {
			// Calls Dispose on the finalizer thread, so the native object is freed even if Dispose
			// was never called directly.
			Dispose();
        }

        public void Dispose()
        {
            // Zeroing after the release makes a later call, such as the finalizer after an
            // explicit Dispose, do nothing.
            if ((m_Self != IntPtr.Zero))
            {
                RealTimeActivityMultiplayerSessionChangeEventArgsPlugin.RealTimeActivityMultiplayerSessionChangeEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
        #endregion
    }
}
