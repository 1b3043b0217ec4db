namespace Multiplayer
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    /// <summary>
    /// Static registry holding one helper per user id. All managed delegates of one kind for a user
    /// share a single native registration. That registration is released only when the last
    /// delegate of that kind is removed.
    /// </summary>
    public class RTAMultiplayerManager
    {
        /// <summary>
        /// Register events that will be called to return session changes and subscription losses to a registered title
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are registering for.</param>
        /// <param name="SessionChangedCallback">The event the library will invoke when the session has been changed.</param>
        /// <param name="SubscriptionsLostCallback">The event the library will invoke when the subscriptions have been lost.</param>
        public static void RegisterBothCallbacks(int userId, OnMultiplayerSessionChangedCallback SessionChangedCallback, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
        {
            // Check that at least one of the callbacks are requested
            if(SessionChangedCallback == null && SubscriptionsLostCallback == null)
            {
                throw new ArgumentNullException("Both requested callbacks were set to null");
            }
            // Callbacks requested, now create an internal class if one doesn't already exist.
            if (RegisteredEvents == null)
            {
                // Creates the list on demand, so registering works without an explicit Create
                // call.
                Create();
            }
            // Now check if this userId is already registered in the array
            int RTAmultiplayerManagerIndex = -1;
            // Linear search by user id. This lookup keeps the list at one helper per user.
            for (int i = 0; i < RegisteredEvents.Count; i++)
            {
                if (userId == RegisteredEvents[i].GetUserId())
                {
                    // userId already in our internal class list.
                    RTAmultiplayerManagerIndex = i;
                    break;
                }
            }
            if (RTAmultiplayerManagerIndex == -1)
            {
                // userId not in our internal class list. Need to create a new class and add it to our list.
                RTAmultiplayerManagerIndex = RegisteredEvents.Count;
                // Inserting at Count is an append, so existing indexes stay valid.
                RegisteredEvents.Insert(RTAmultiplayerManagerIndex, new RTAMultiplayerManagerHelper(userId));
            }
            RegisteredEvents[RTAmultiplayerManagerIndex].RegisterBothCallbacks(
                SessionChangedCallback,
                SubscriptionsLostCallback
            );
            // EnableEvents depends only on the helper's flag. It returns at once if subscriptions
            // are already on, and retries if an earlier enable failed.
            RegisteredEvents[RTAmultiplayerManagerIndex].EnableEvents();
        }

        /// <summary>
        /// Register an event that will be called to return session changes to a registered title
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are registering for.</param>
        /// <param name="SessionChangedCallback">The event the library will invoke when the session has been changed.</param>
        public static void RegisterMultiplayerSessionChangedCallback(int userId, OnMultiplayerSessionChangedCallback SessionChangedCallback)
        {
            // Checked here so a null argument is reported under its own parameter name.
            if (SessionChangedCallback == null)
            {
                throw new ArgumentNullException("SessionChangedCallback", "Requested callback is null");
            }
            RegisterBothCallbacks(userId, SessionChangedCallback, null);
        }

        /// <summary>
        /// Register an event that will be called if there is a subscription error (Lost).
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are registering for.</param>
        /// <param name="SubscriptionsLostCallback">The event the library will invoke when the subscriptions have been lost.</param>
        public static void RegisterMultiplayerSubscriptionsLostCallback(int userId, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
        {
            if (SubscriptionsLostCallback == null)
            {
                throw new ArgumentNullException("SubscriptionsLostCallback", "Requested callback is null");
            }
            RegisterBothCallbacks(userId, null, SubscriptionsLostCallback);
        }

        /// <summary>
        /// Deregister events that return session changes and subscription losses to a registered title
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are deregistering for.</param>
        /// <param name="SessionChangedCallback">The session changed event to remove.</param>
        /// <param name="SubscriptionsLostCallback">The subscriptions lost event to remove.</param>
        public static void DeregisterBothCallbacks(int userId, OnMultiplayerSessionChangedCallback SessionChangedCallback, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
        {
            // A user with no helper, or no list yet, falls through without effect.
            if (RegisteredEvents == null)
            {
                return;
            }
            for (int RTAmultiplayerManagerIndex = 0; RTAmultiplayerManagerIndex < RegisteredEvents.Count; RTAmultiplayerManagerIndex++)
            {
                if (RegisteredEvents[RTAmultiplayerManagerIndex].GetUserId() == userId)
                {
                    RegisteredEvents[RTAmultiplayerManagerIndex].DeregisterBothCallbacks(
                        SessionChangedCallback,
                        SubscriptionsLostCallback
                    );
                    // The helper is removed only when both counts reach zero. A user with handlers
                    // of the other kind left keeps subscriptions on.
                    if (RegisteredEvents[RTAmultiplayerManagerIndex].ActiveCallbackCount() == 0)
                    {
                        RegisteredEvents[RTAmultiplayerManagerIndex].DisableEvents();
                        RegisteredEvents[RTAmultiplayerManagerIndex].Dispose();
                        // Removing inside the loop is sound only because the loop breaks right
                        // after.
                        RegisteredEvents.RemoveAt(RTAmultiplayerManagerIndex);
                    }
                    break;
                }
            }
        }
    
        /// <summary>
        /// Deregister an event that returns session changes to a registered title
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are deregistering for.</param>
        /// <param name="SessionChangedCallback">The session changed event to remove.</param>
        public static void DeregisterMultiplayerSessionChangedCallback(int userId, OnMultiplayerSessionChangedCallback SessionChangedCallback)
        {
            DeregisterBothCallbacks(userId, SessionChangedCallback, null);
        }

        /// <summary>
        /// Deregister an event that is called when the subscriptions of a registered title are lost
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are deregistering for.</param>
        /// <param name="SubscriptionsLostCallback">The subscriptions lost event to remove.</param>
        public static void DeregisterMultiplayerSessionChangedCallback(int userId, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
        {
            DeregisterBothCallbacks(userId, null, SubscriptionsLostCallback);
        }

        /// <summary>
        /// Unregisters all events of all users.
        /// </summary>
        public static void DeregisterForAllEvents()
        {
            // Leaves an allocated list empty, so later registrations reuse it.
            Destroy();
        }
        /// <summary>
        /// The userId passed to handlers is the helper's own user id, not a value supplied by
        /// native code.
        /// </summary>
        public delegate void OnMultiplayerSessionChangedCallback(uint hResult, int userId, RealTimeActivityMultiplayerSessionChangeEventArgs sub);
        public delegate void OnMultiplayerSubscriptionsLostCallback(uint hResult, int userId, RealTimeActivityMultiplayerSubscriptionsLostEventArgs sub);

        /// <summary>
        /// Event invoked by the onMultiplayerSessionChanged callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        private static void EventSessionChangedThunk(uint hResult, System.IntPtr eventargs, System.IntPtr self)
        {
            // MonoPInvokeCallback lets AOT builds hand this static method to native code. Every
            // exception is caught and logged so that none escapes into the native caller.
            try
            {
                RealTimeActivityMultiplayerSessionChangeEventArgs eventObject = null;
                // self is the GCHandle pointer that was given as userData at registration. If its
                // target is not a helper, the event is dropped.
                RTAMultiplayerManagerHelper myHelper = RTAMultiplayerManagerHelper.GetMyObject(self);
                if (myHelper != null)
                {
                    if (eventargs != IntPtr.Zero)
                    {
                        // A zero eventargs reaches handlers as null, so handlers must accept a
                        // null argument.
                        eventObject = new RealTimeActivityMultiplayerSessionChangeEventArgs(eventargs);
                    }
                    myHelper.InternalDoOnMultiplayerSessionChangedCallback(hResult, eventObject);
                }
            }
            catch (Exception ex)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
                return;
            }
        }

        /// <summary>
        /// Event invoked by the onMultiplayerSubscriptionsLost callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        private static void EventSubscriptionsLostThunk(uint hResult, System.IntPtr eventargs, System.IntPtr self)
        {
            try
            {
                RealTimeActivityMultiplayerSubscriptionsLostEventArgs eventObject = null;
                RTAMultiplayerManagerHelper myHelper = RTAMultiplayerManagerHelper.GetMyObject(self);
                if (myHelper != null)
                {
                    if (eventargs != IntPtr.Zero)
                    {
                        // As with session changes, a zero eventargs is delivered to handlers as
                        // null.
                        eventObject = new RealTimeActivityMultiplayerSubscriptionsLostEventArgs(eventargs);
                    }
                    myHelper.InternalDoOnMultiplayerSubscriptionsLostCallback(hResult, eventObject);
                }
            }
            catch (Exception ex)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
                return;
            }
        }

        /// <summary>
        /// Null until Create runs or the first registration happens. Destroy and
        /// DeregisterBothCallbacks do nothing while it is null.
        /// </summary>
        static List<RTAMultiplayerManagerHelper> RegisteredEvents;

        public static void Create()
        {
            if (RegisteredEvents == null)
            {
                RegisteredEvents = new List<RTAMultiplayerManagerHelper>();
            }
        }

        /// <summary>
        /// Tears down every user: subscriptions off, native handlers removed, GC handles freed,
        /// then the list emptied.
        /// </summary>
        public static void Destroy()
        {
            if (RegisteredEvents == null)
            {
                return;
            }
            // Loop through each of the RTAMultiplayerManagerHelper entries
            // and disable events and dispose each element.
            foreach(RTAMultiplayerManagerHelper element in RegisteredEvents)
            {
                element.DisableEvents();
                element.Dispose();
            }
            RegisteredEvents.Clear();
        }

        /// <summary>
        /// Per-user state: the managed events, a delegate count for each kind, the native listener
        /// tokens, whether subscriptions are on, and the GCHandle that native code uses to find
        /// this object.
        /// </summary>
        public class RTAMultiplayerManagerHelper : IDisposable
        {
            public event OnMultiplayerSessionChangedCallback OnMultiplayerSessionChanged;
            public event OnMultiplayerSubscriptionsLostCallback OnMultiplayerSubscriptionsLost;

            public RTAMultiplayerManagerHelper(int userId)
            {
                this.m_userId = userId;
            }

            public int GetUserId()
            {
                return m_userId;
            }

            /// <summary>
            /// Counts every added delegate, duplicates included. Two session handlers plus one lost
            /// handler give 3.
            /// </summary>
            public int ActiveCallbackCount()
            {
                return SessionChangedCallbackCount + SubscriptionsLostCallbackCount;
            }

            public void InternalDoOnMultiplayerSessionChangedCallback(uint hResult, RealTimeActivityMultiplayerSessionChangeEventArgs sub)
            {
                if (OnMultiplayerSessionChanged != null)
                {
                    OnMultiplayerSessionChanged(hResult, m_userId, sub);
                }
            }

            public void InternalDoOnMultiplayerSubscriptionsLostCallback(uint hResult, RealTimeActivityMultiplayerSubscriptionsLostEventArgs sub)
            {
                if (OnMultiplayerSubscriptionsLost != null)
                {
                    OnMultiplayerSubscriptionsLost(hResult, m_userId, sub);
                    // When a subscriptions lost event is received from the game core the session must be re-established. 
                    m_SubscriptionsEnabled = false;
                    // EnableEvents skips when the flag is set, so clearing it first forces a fresh
                    // native enable. This happens only when at least one lost handler is attached.
                    EnableEvents();
                }
            }

            public bool RegisterBothCallbacks(OnMultiplayerSessionChangedCallback SessionChangedCallback, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
            {
                // Two inputs: SessionChangedCallback (SC) and SubscriptionsLostCallback (SL)
                bool outcome = false;
                // A kind that was not requested counts as success. outcome is therefore false only
                // when a native registration actually failed.
                bool SCResult = true;
                // Native registration happens for the first delegate of a kind, and again while an
                // earlier one failed and left no token. Later delegates join the managed event
                // under the same token: three session handlers share one token.
                if ((SessionChangedCallbackCount == 0 || m_SessionChanged_EventListenerToken == 0) && SessionChangedCallback != null)
                {
                    // The pointer from GetHandle is what the thunk later turns back into this
                    // helper.
                    m_SessionChanged_EventListenerToken = RTAMultiplayer.RegisterForMultiplayerSessionChangedCallback(m_userId, RTAMultiplayerManager.EventSessionChangedThunk, GetHandle());
                    // A zero token marks failure. The delegate below is still added and counted, and
                    // the next registration of this kind tries again.
                    if (m_SessionChanged_EventListenerToken == 0)
                    {
                        SCResult = false;
                    }
                }
                bool SLResult = true;
                if ((SubscriptionsLostCallbackCount == 0 || m_SubscriptionLost_EventListenerToken == 0) && SubscriptionsLostCallback != null)
                {
                    m_SubscriptionLost_EventListenerToken = RTAMultiplayer.RegisterMultiplayerSubscriptionsLostCallback(m_userId, RTAMultiplayerManager.EventSubscriptionsLostThunk, GetHandle());
                    if (m_SubscriptionLost_EventListenerToken == 0)
                    {
                        SLResult = false;
                    }
                }
                if (SessionChangedCallback != null)
                {
                    OnMultiplayerSessionChanged += SessionChangedCallback;
                    // Every add is counted, even of a delegate already present, so that each
                    // remove in DeregisterBothCallbacks matches one add.
                    SessionChangedCallbackCount++;
                }
                if (SubscriptionsLostCallback != null)
                {
                    OnMultiplayerSubscriptionsLost += SubscriptionsLostCallback;
                    SubscriptionsLostCallbackCount++;
                }
                outcome = SCResult && SLResult;
                // SCResult and SLResult start true, so this enables unless both requested
                // registrations failed.
                if (SCResult == true || SLResult == true)
                {
                    EnableEvents();
                }
                return outcome;
            }

            public bool RegisterMultiplayerSessionChangedCallback(OnMultiplayerSessionChangedCallback SessionChangedCallback)
            {
                return RegisterBothCallbacks(SessionChangedCallback, null);
            }
            public bool RegisterMultiplayerSessionChangedCallback(OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
            {
                return RegisterBothCallbacks(null, SubscriptionsLostCallback);
            }

            public bool DeregisterBothCallbacks(OnMultiplayerSessionChangedCallback SessionChangedCallback, OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
            {
                // The remove and decrement happen whether or not the delegate was added. Callers
                // must pass only delegates they registered on this helper.
                if (SessionChangedCallback != null)
                {
                    OnMultiplayerSessionChanged -= SessionChangedCallback;
                    SessionChangedCallbackCount--;
                }
                if (SubscriptionsLostCallback != null)
                {
                    OnMultiplayerSubscriptionsLost -= SubscriptionsLostCallback;
                    SubscriptionsLostCallbackCount--;
                }
                bool SCResult = true;
                // Native unregister happens only when the last delegate of a kind goes and a token
                // exists. Zeroing the token keeps Dispose from unregistering it again.
                if (SessionChangedCallbackCount == 0 && SessionChangedCallback != null && m_SessionChanged_EventListenerToken != 0)
                {
                    SCResult = RTAMultiplayer.UnRegisterForMultiplayerSessionChangedCallback(m_userId, m_SessionChanged_EventListenerToken);
                    m_SessionChanged_EventListenerToken = 0;
                }
                bool SLResult = true;
                if (SubscriptionsLostCallbackCount == 0 && SubscriptionsLostCallback != null && m_SubscriptionLost_EventListenerToken != 0)
                {
                    SLResult = RTAMultiplayer.UnRegisterMultiplayerSubscriptionsLostCallback(m_userId, m_SubscriptionLost_EventListenerToken);
                    m_SubscriptionLost_EventListenerToken = 0;
                }
                return SCResult && SLResult;
            }
            public bool DeregisterMultiplayerSessionChangedCallback(OnMultiplayerSessionChangedCallback SessionChangedCallback)
            {
                return DeregisterBothCallbacks(SessionChangedCallback, null);
            }
            public bool DeregisterMultiplayerSessionChangedCallback(OnMultiplayerSubscriptionsLostCallback SubscriptionsLostCallback)
            {
                return DeregisterBothCallbacks(null, SubscriptionsLostCallback);
            }

            /// <summary>
            /// Unregisters all events of this user.
            /// </summary>
            public void DeregisterForAllEvents()
            {
                Dispose();
            }

            public void EnableEvents()
            {
                // The flag prevents repeat native enables. If native enabling fails, the flag
                // stays false and the next call retries.
                if (m_SubscriptionsEnabled == false)
                {
                    if (RTAMultiplayer.EnableMultiplayerSubscriptions(m_userId))
                    {
                        m_SubscriptionsEnabled = true;
                    }
                }
            }

            public void DisableEvents()
            {
                // If native disabling fails, the flag stays true and a later call retries.
                if (m_SubscriptionsEnabled == true)
                {
                    if (RTAMultiplayer.DisableMultiplayerSubscriptions(m_userId))
                    {
                        m_SubscriptionsEnabled = false;
                    }
                }
            }

            /// <summary>
            /// Order: subscriptions off, then native handlers removed, then events and counts
            /// cleared. The GCHandle is freed last, after native code has been told to drop the
            /// handlers that carry it.
            /// </summary>
            public void Dispose()
            {
                if (m_SubscriptionsEnabled == true)
                {
                    DisableEvents();
                }
                if (m_SessionChanged_EventListenerToken != 0 || m_SubscriptionLost_EventListenerToken != 0)
                {
                    RTAMultiplayer.UnRegisterBothMultiplayerCallback(m_userId, m_SessionChanged_EventListenerToken, m_SubscriptionLost_EventListenerToken);
                }
                OnMultiplayerSessionChanged = null;
                SessionChangedCallbackCount = 0;
                OnMultiplayerSubscriptionsLost = null;
                SubscriptionsLostCallbackCount = 0;
                FreeHandle();
                // Take yourself off the Finalization queue 
                GC.SuppressFinalize(this);
            }

            private int m_userId;
            private bool m_SubscriptionsEnabled;
            private long m_SessionChanged_EventListenerToken;
            private long m_SubscriptionLost_EventListenerToken;
            private int SessionChangedCallbackCount = 0;
            private int SubscriptionsLostCallbackCount = 0;

            private GCHandle m_Handle;

            /// <summary>
            /// handlePtr must come from GetHandle. The as-cast yields null when the target is not a
            /// helper.
            /// </summary>
            public static RTAMultiplayerManagerHelper GetMyObject(IntPtr handlePtr)
            {
                GCHandle _handle = GCHandle.FromIntPtr(handlePtr);
                RTAMultiplayerManagerHelper _self = _handle.Target as RTAMultiplayerManagerHelper;
                return _self;
            }
            public IntPtr GetHandle()
            {
                return GCSys<RTAMultiplayerManagerHelper>.SetupHandle(ref m_Handle, this);
            }
            private void FreeHandle()
            {
                GCSys<SecureTunnel>.FreeHandle(ref m_Handle);
            }
        }
    }
}
