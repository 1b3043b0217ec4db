/*
 * Wraps a native secure device association, or tunnel, and passes its state changes on to managed
 * handlers. SetNativePtr with a non-zero pointer registers OnStateChangedThunk with native code
 * and passes a GCHandle to this object as user data. Native code returns an event token and a
 * pointer that replaces m_SecureDeviceAssociation. On a state change, the thunk finds the tunnel
 * through that handle, reads the new state from the pointer native code passed in, raises
 * OnStateChanged, and then disposes that passed pointer. Dispose removes the registration,
 * releases the cached socket-address bytes and the association, and frees the handle, zeroing each
 * field as it goes so a later call skips what is already released. Host names, ports and the
 * remote address are fetched lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class SecureTunnel : IWrappedObject, IDisposable
    {
        public IntPtr GetNativePtr()
        {
            // Returns the association pointer. After SetNativePtr this is the pointer the native
            // registration returned, which replaced the one passed in.
            return m_SecureDeviceAssociation;
        }

        public SecureTunnel(IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Builds an empty tunnel. No state-change registration is made and the token stays 0.
        /// </summary>
        public SecureTunnel()
        {
            m_SecureDeviceAssociation = IntPtr.Zero;
        }

        ~SecureTunnel()
        {
            // The finalizer runs the same Dispose. Fields already zeroed by an earlier Dispose
            // make those steps no-ops.
            Dispose();
        }

        public void SetNativePtr(IntPtr self)
        {
            m_SecureDeviceAssociation = self;
            // A zero pointer registers nothing, so the token stays 0 and no handle is set up here.
            if (self != IntPtr.Zero)
            {
                long token;
                // GetHandle gives native code a way back to this object for OnStateChangedThunk.
                // The out parameter overwrites m_SecureDeviceAssociation with the pointer native
                // code returns.
                NetworkingManagerPlugin.NetworkingManager_CreateAssociationStateChangedEvent(OnStateChangedThunk, GetHandle(), out token, out m_SecureDeviceAssociation);
                m_EventListenerToken = token;
            }
        }

        public void Dispose()
        {
            // Runs if either a token or a pointer is left. Both go to the unregister call
            // together, even when one of them is zero.
            if (m_EventListenerToken != 0 || m_SecureDeviceAssociation != IntPtr.Zero)
            {
                NetworkingManagerPlugin.NetworkingManager_CreateAssociationStateChangedEvent_Dispose(m_EventListenerToken, m_SecureDeviceAssociation);
                // Only the token is cleared here. The association pointer is kept so that the
                // release step below can still dispose it.
                m_EventListenerToken = 0;
            }
            // These bytes exist only if GetRemoteSocketAddressBytes was called, and they have
            // their own native dispose entry.
            if (m_RemoteSocketAddressBytes != IntPtr.Zero)
            {
                SecureDeviceAssociationPlugin.SecureDeviceAssociation_DisposeRemoteSocketAddressBytes(m_RemoteSocketAddressBytes);
                m_RemoteSocketAddressBytes = IntPtr.Zero;
            }
            if (m_SecureDeviceAssociation != IntPtr.Zero)
            {
                SecureDeviceAssociationPlugin.SecureDeviceAssociation_Dispose(m_SecureDeviceAssociation);
                m_SecureDeviceAssociation = IntPtr.Zero;
            }
            // The handle is freed last, after the native registration that carried it as user data
            // has been removed.
            FreeHandle();
        }

        public static SecureTunnel GetMyObject(IntPtr handlePtr)
        {
            // handlePtr is expected to come from GetHandle. The as-cast gives null when the target
            // is not a SecureTunnel, and GCHandle.FromIntPtr throws on IntPtr.Zero;
            // OnStateChangedThunk catches that.
            GCHandle h = GCHandle.FromIntPtr(handlePtr);
            SecureTunnel mySelf = h.Target as SecureTunnel;
            return mySelf;
        }

        /*
         * Property definitions for fields accessed through runtimeclass
         */
        public HostName LocalHostName
        {
            get
            {
                // Only a non-zero pointer is cached. A zero result returns null and is fetched
                // again on the next read.
                if (m_LocalHostName == null)
                {
                    IntPtr x = SecureDeviceAssociationPlugin.SecureDeviceAssociation_LocalHostName(m_SecureDeviceAssociation);
                    if (x != IntPtr.Zero)
                    {
                        m_LocalHostName = new HostName(x);
                    }
                }
                return m_LocalHostName;
            }
        }
        HostName m_LocalHostName;

        public string LocalPort
        {
            get
            {
                // The cache field is passed by reference so the helper can fill it. The lambda
                // holds the native fetch.
                return Utils.MarshalCachedString(ref m_LocalPort, () =>
                    {
                        return SecureDeviceAssociationPlugin.SecureDeviceAssociation_LocalPort(m_SecureDeviceAssociation);
                    });
            }
        }
        String m_LocalPort;

        public HostName RemoteHostName
        {
            get
            {
                if (m_RemoteHostName == null)
                {
                    // Same lazy caching as LocalHostName, read from the remote side of the
                    // association.
                    IntPtr x = SecureDeviceAssociationPlugin.SecureDeviceAssociation_RemoteHostName(m_SecureDeviceAssociation);
                    if (x != IntPtr.Zero)
                    {
                        m_RemoteHostName = new HostName(x);
                    }
                }
                return m_RemoteHostName;
            }
        }
        HostName m_RemoteHostName;

        public string RemotePort
        {
            get
            {
                // Same cached-string pattern as LocalPort, backed by m_RemotePort.
                return Utils.MarshalCachedString(ref m_RemotePort, () =>
                    {
                        return SecureDeviceAssociationPlugin.SecureDeviceAssociation_RemotePort(m_SecureDeviceAssociation);
                    });
            }
        }
        String m_RemotePort;

        public SecureDeviceAddress RemoteSecureDeviceAddress
        {
            get
            {
                if (m_RemoteSecureDeviceAddress == null)
                {
                    // Wrapped once; a zero native pointer leaves the property null and it is
                    // retried on the next read.
                    IntPtr x = SecureDeviceAssociationPlugin.SecureDeviceAssociation_RemoteSecureDeviceAddress(m_SecureDeviceAssociation);
                    if (x != IntPtr.Zero)
                    {
                        m_RemoteSecureDeviceAddress = new SecureDeviceAddress(x);
                    }
                }
                return m_RemoteSecureDeviceAddress;
            }
        }
        SecureDeviceAddress m_RemoteSecureDeviceAddress;

        public SecureTunnelState State
        {
            get
            {
                // Not cached: every read asks native code for the current state.
                return (SecureTunnelState)SecureDeviceAssociationPlugin.SecureDeviceAssociation_State(m_SecureDeviceAssociation);
            }
        }

        /// <summary>
        /// Handlers receive the tunnel itself plus the old and new state.
        /// </summary>
        public delegate void StateChangedDelegate(SecureTunnel secureTunnel, SecureTunnelState oldState, SecureTunnelState newState);

        /*
         * property/event Handler definitions for fields accessed through relevant structs
         */

        StateChangedDelegate m_onStateChanged;
        public event StateChangedDelegate OnStateChanged
        {
            // Lock-free add. The current delegate is read, combined with value, and stored by
            // CompareExchange only if the field still holds what was read; otherwise the loop
            // retries with the newer value, so concurrent add and remove calls don't drop each
            // other.
            add
            {
                StateChangedDelegate orig, cmp;
                orig = m_onStateChanged;
                do
                {
                    cmp = orig;
                    StateChangedDelegate newval = (StateChangedDelegate)Delegate.Combine(cmp, value);
                    orig = Interlocked.CompareExchange(ref m_onStateChanged, newval, cmp);
                } while (orig != cmp);
            }
            remove
            {
                // The same retry loop using Delegate.Remove. Removing a handler that was never
                // added leaves the list unchanged.
                StateChangedDelegate orig, cmp;
                orig = m_onStateChanged;
                do
                {
                    cmp = orig;
                    StateChangedDelegate newval = (StateChangedDelegate)Delegate.Remove(cmp, value);
                    orig = Interlocked.CompareExchange(ref m_onStateChanged, newval, cmp);
                } while (orig != cmp);
            }
        }

        /*
         * public member methods
         */
        public delegate void OnStateChangedThunkDelegate(UInt32 hresult, IntPtr incomingSecureTunnel, IntPtr self);

        /// <summary>
        /// Callback exceptions go to MultiplayerLog. Without a native association, Validate(false)
        /// is returned and native code is never called. Otherwise the native destroy call runs with
        /// the generic action thunk and this op's handle.
        /// </summary>
        public ActionAsyncOp DestroyAsync(ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp ret = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            if (m_SecureDeviceAssociation == IntPtr.Zero)
            {
                return ret.Validate(false);
            }
            else
            {
                return ret.Validate(NetworkingManagerPlugin.NetworkingManager_DestroyAssociation(m_SecureDeviceAssociation, ActionAsyncOp.GenericActionThunk, ret.GetHandle()));
            }
        }

        /// <summary>
        /// Fetched from native code once and then kept. The tunnel owns the pointer and releases it
        /// in Dispose, so it cannot be used after that.
        /// </summary>
        public IntPtr GetRemoteSocketAddressBytes()
        {
            if (m_RemoteSocketAddressBytes == IntPtr.Zero)
            {
                m_RemoteSocketAddressBytes = SecureDeviceAssociationPlugin.SecureDeviceAssociation_GetRemoteSocketAddressBytes(m_SecureDeviceAssociation);
            }
            return m_RemoteSocketAddressBytes;
        }

        /*
         * internal call-ins from the dll's
         */

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        static void OnStateChangedThunk(UInt32 oldState, IntPtr secureDeviceAssociation, IntPtr self)
        {
            try
            {
                // self is the handle given at registration and leads back to the tunnel.
                SecureTunnel mySelf = GetMyObject(self);
                // If no handler is attached, nothing is raised, but the finally block still
                // disposes the pointer native code passed in.
                if(mySelf != null && mySelf.m_onStateChanged != null)
                {
                    // Invalid is reported as the new state when native code passed no association
                    // pointer.
                    SecureTunnelState newState = SecureTunnelState.Invalid;
                    if (secureDeviceAssociation != IntPtr.Zero)
                    {
                        newState = (SecureTunnelState)SecureDeviceAssociationPlugin.SecureDeviceAssociation_State(secureDeviceAssociation);
                    }
                    // The first callback parameter carries the old state and is cast here; the new
                    // state was read from the passed association.
                    mySelf.m_onStateChanged(mySelf, (SecureTunnelState)oldState, newState);
                }
            }
            catch(Exception e)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
            finally
            {
                // The association pointer given to this callback is released here whether or not a
                // handler ran or threw; it is not kept anywhere.
                if (secureDeviceAssociation != IntPtr.Zero)
                {
                    SecureDeviceAssociationPlugin.SecureDeviceAssociation_Dispose(secureDeviceAssociation);
                }
            }
        }

        /*
         * instance variables
         */
        long m_EventListenerToken;
        /// <summary>
        /// Handle that native callbacks use to find this tunnel. GetHandle sets it up and Dispose
        /// frees it.
        /// </summary>
        GCHandle m_Handle;
        IntPtr m_SecureDeviceAssociation;
        /// <summary>
        /// Cached remote socket-address bytes; zero until GetRemoteSocketAddressBytes is first
        /// called.
        /// </summary>
        IntPtr m_RemoteSocketAddressBytes;

        public IntPtr GetHandle()
        {
            // Passes m_Handle by reference to GCSys, which sets it up for this object and returns
            // the pointer handed to native code as user data.
            return GCSys<SecureTunnel>.SetupHandle(ref m_Handle, this);
        }

        void FreeHandle()
        {
            GCSys<SecureTunnel>.FreeHandle(ref m_Handle);
        }
    }
}
