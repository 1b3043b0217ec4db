/*
 * Listens for incoming secure tunnels on a named association template. The string constructor
 * registers OnIncomingSecureTunnelThunk with native code, passes a handle to the listener as user
 * data, and gets back an event token and the template pointer. For each incoming tunnel, native
 * code calls the thunk. The thunk finds the listener through the handle, wraps the incoming
 * pointer in a new SecureTunnel, which registers that tunnel's own state listener, and raises
 * OnIncomingSecureTunnel. Dispose ends the registration and frees the handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class SecureTunnelListener : IWrappedObject, IDisposable
    {
        public IntPtr GetNativePtr()
        {
            // Returns the template pointer. It is zero before registration and after Dispose.
            return m_secureDeviceAssociationTemplate;
        }

        public SecureTunnelListener(string templateName)
        {
            // GetHandle runs as the arguments are built, so native code gets user data that
            // already leads back to this listener. Both out values go straight into fields.
            NetworkingManagerPlugin.NetworkingManager_CreateAssociationIncomingEvent(templateName, OnIncomingSecureTunnelThunk, GetHandle(), out m_EventListenerToken, out m_secureDeviceAssociationTemplate);
        }

        public SecureTunnelListener(IntPtr self)
        {
            // Only stores the pointer; no callback is registered and the token stays 0. Dispose
            // still passes this pointer to the incoming-event dispose call.
            SetNativePtr(self);
        }

        public SecureTunnelListener()
        {
            m_EventListenerToken = 0;
            m_secureDeviceAssociationTemplate = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_secureDeviceAssociationTemplate = self;
        }

        public void Dispose()
        {
            // Runs when either value is set and then zeroes both, so a repeated Dispose skips the
            // native call.
            if (m_EventListenerToken != 0 || m_secureDeviceAssociationTemplate != IntPtr.Zero)
            {
                NetworkingManagerPlugin.NetworkingManager_CreateAssociationIncomingEvent_Dispose(m_EventListenerToken, m_secureDeviceAssociationTemplate);
                m_EventListenerToken = 0;
                m_secureDeviceAssociationTemplate = IntPtr.Zero;
            }
            FreeHandle();
        }

        public static SecureTunnelListener GetMyObject(IntPtr handlePtr)
        {
            // handlePtr should come from GetHandle. A target that is not a listener gives null,
            // and a zero pointer throws; the thunk catches that.
            GCHandle h = GCHandle.FromIntPtr(handlePtr);
            SecureTunnelListener mySelf = h.Target as SecureTunnelListener;
            return mySelf;
        }

        /// <summary>
        /// Handlers get the native hresult, the listener, and the new tunnel, or null when native
        /// code passed no tunnel pointer.
        /// </summary>
        public delegate void IncomingSecureTunnelDelegate(UInt32 hresult, SecureTunnelListener listener, SecureTunnel incomingSecureTunnel);

        /*
         * property/event Handler definitions for fields accessed through relevant structs
         */

        IncomingSecureTunnelDelegate m_onIncomingSecureTunnel;
        public event IncomingSecureTunnelDelegate OnIncomingSecureTunnel
        {
            // The same lock-free CompareExchange add and remove loop as
            // SecureTunnel.OnStateChanged, so concurrent subscriptions aren't lost.
            add
            {
                IncomingSecureTunnelDelegate orig, cmp;
                orig = m_onIncomingSecureTunnel;
                do
                {
                    cmp = orig;
                    IncomingSecureTunnelDelegate newval = (IncomingSecureTunnelDelegate)Delegate.Combine(cmp, value);
                    orig = Interlocked.CompareExchange(ref m_onIncomingSecureTunnel, newval, cmp);
                } while (orig != cmp);
            }
            remove
            {
                IncomingSecureTunnelDelegate orig, cmp;
                orig = m_onIncomingSecureTunnel;
                do
                {
                    cmp = orig;
                    IncomingSecureTunnelDelegate newval = (IncomingSecureTunnelDelegate)Delegate.Remove(cmp, value);
                    orig = Interlocked.CompareExchange(ref m_onIncomingSecureTunnel, newval, cmp);
                } while (orig != cmp);
            }
        }

        /*
         * public member methods
         */
        public delegate void OnIncomingSecureTunnelThunkDelegate(UInt32 hresult, IntPtr incomingSecureTunnel, IntPtr self);

        /*
         * internal call-ins from the dll's
         */

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        static void OnIncomingSecureTunnelThunk(UInt32 hresult, IntPtr incomingSecureTunnel, IntPtr self)
        {
            try
            {
                SecureTunnelListener mySelf = GetMyObject(self);
                SecureTunnel newSecureTunnel = null;
                // With no handler attached, no SecureTunnel is built for the incoming pointer.
                if(mySelf != null && mySelf.m_onIncomingSecureTunnel != null)
                {
                    // A zero pointer leaves the tunnel null, but the handler is still called with
                    // the hresult.
                    if (incomingSecureTunnel != IntPtr.Zero)
                    {
                        // Wrapping a non-zero pointer also registers the new tunnel's state-change
                        // callback. The listener passes the tunnel to the handler and keeps no
                        // reference to it.
                        newSecureTunnel = new SecureTunnel(incomingSecureTunnel);
                    }
                    mySelf.m_onIncomingSecureTunnel(hresult, mySelf, newSecureTunnel);
                }
            }
            catch(Exception e)
            {
                // Catching here keeps a managed exception from escaping into the native caller;
                // the message goes to the native log.
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }

        /*
         * instance variables
         */
        long m_EventListenerToken;
        /// <summary>
        /// Handle given to native code as user data at registration; freed in Dispose.
        /// </summary>
        GCHandle m_Handle;
        IntPtr m_secureDeviceAssociationTemplate;

        public IntPtr GetHandle()
        {
            // Passes m_Handle by reference to GCSys, which sets it up for this listener and
            // returns the pointer used as user data.
            return GCSys<SecureTunnelListener>.SetupHandle(ref m_Handle, this);
        }

        void FreeHandle()
        {
            GCSys<SecureTunnelListener>.FreeHandle(ref m_Handle);
        }
    }
}
