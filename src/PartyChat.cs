/*
 * Bridges native party-chat notifications and queries into static C# events and methods. Create
 * builds one instance whose constructor registers three static thunks with the native plugin, and
 * Destroy disposes it, which unregisters them. When the native side fires, a thunk reads the
 * matching static delegate field and invokes it with the payload. Subscribers add and remove
 * handlers on those fields through the static events, whether or not an instance exists.
 * GetPartyChatViewAsync starts a native request tagged with an operation handle, and
 * ObjectGetPartyChatViewAsyncThunk uses that handle to find and complete the operation.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyChat : IDisposable
    {
        /// <summary>
        /// Holds the instance made by Create; Destroy disposes it and sets it back to null.
        /// </summary>
        private static PartyChat gInstance;
        public delegate void OnIsPartyChatActiveChangedDelegate(bool payload);
        public delegate void OnIsPartyChatSuppressedChangedDelegate(bool payload);
        public delegate void OnPartyChatViewChangedDelegate(PartyChatView payload);

        /// <summary>
        /// These are static so the static thunks can reach them without an instance; the event
        /// accessors below replace each one atomically.
        /// </summary>
        private static OnIsPartyChatActiveChangedDelegate m_OnIsPartyChatActiveChanged;
        private static OnIsPartyChatSuppressedChangedDelegate m_OnIsPartyChatSuppressedChanged;
        private static OnPartyChatViewChangedDelegate m_OnPartyChatViewChanged;

        /// <summary>
        /// Marks the static method for use as a native callback under ahead-of-time compilation.
        /// Only the bool argument lresult is forwarded; result and userData are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(GenericBoolCallback))]
        public static void EventIsPartyChatActiveChangedThunk(uint result, bool lresult, IntPtr userData)
        { 
            try {
                // Copying to a local means a concurrent remove that sets the field to null between
                // the check and the call cannot cause a null invocation.
                var handler = m_OnIsPartyChatActiveChanged;
                if (handler != null)
                {
                    handler(lresult);
                }
            }
            catch (Exception exception) {
                // Exceptions from subscribers are logged here rather than being allowed to
                // propagate back into the native caller.
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(exception));
            }
        }

        [MonoPInvokeCallback(typeof(GenericBoolCallback))]
        public static void EventIsPartyChatSuppressedChangedThunk(uint result, bool lresult, IntPtr userData)
        { 
            try {
                var handler = m_OnIsPartyChatSuppressedChanged;
                if (handler != null)
                {
                    handler(lresult);
                }
            }
            catch (Exception exception) {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(exception));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventPartyChatViewChangedThunk(uint result, IntPtr lresult, IntPtr userData)
        { 
            try {
                // A zero pointer becomes a null payload. Otherwise each notification gets a new
                // wrapper around the native view, and that wrapper's Dispose or finalizer later
                // releases it.
                var payload = lresult == IntPtr.Zero ? null : new PartyChatView(lresult);
                var handler = m_OnPartyChatViewChanged;
                if (handler != null)
                {
                    handler(payload);
                }
            }
            catch (Exception exception) {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(exception));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPartyChatViewAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        { 
            try {
                // userData is the handle that GetPartyChatViewAsync passed to the native call, so
                // it maps back to that operation; if no operation is found, nothing is completed.
                var op = AsyncOp<GetObjectAsyncOp<PartyChatView>>.GetMyObject(userData);
                if (op != null)
                {
                    // The result code and object pointer go to the operation first; FreeHandle
                    // runs after that, and only when an operation was found.
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception exception) {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(exception));
            }
        }

        public PartyChat()
        {
            // userData is IntPtr.Zero for all three registrations, since the event thunks never
            // read it.
            PartyChatPlugin.PartyChat_RegisterForIsPartyChatActiveChanged(EventIsPartyChatActiveChangedThunk, IntPtr.Zero);
            PartyChatPlugin.PartyChat_RegisterForIsPartyChatSuppressedChanged(EventIsPartyChatSuppressedChangedThunk, IntPtr.Zero);
            PartyChatPlugin.PartyChat_RegisterForPartyChatViewChanged(EventPartyChatViewChangedThunk, IntPtr.Zero);
        }

        public void Dispose()
        {
            // Unregisters the same three static thunks the constructor registered. Subscribers in
            // the static fields stay attached and are invoked again if notifications resume after
            // a later Create.
            PartyChatPlugin.PartyChat_UnRegisterForIsPartyChatActiveChanged(EventIsPartyChatActiveChangedThunk);
            PartyChatPlugin.PartyChat_UnRegisterForIsPartyChatSuppressedChanged(EventIsPartyChatSuppressedChangedThunk);
            PartyChatPlugin.PartyChat_UnRegisterForPartyChatViewChanged(EventPartyChatViewChangedThunk);
        }

        /// <summary>
        /// Does nothing when an instance already exists, so repeated calls register the thunks
        /// once.
        /// </summary>
        public static void Create()
        {
            if (gInstance == null)
            {
                gInstance = new PartyChat();
            }
        }

        /// <summary>
        /// Does nothing when no instance exists; otherwise it unregisters the thunks and clears
        /// gInstance so that Create can build a new one.
        /// </summary>
        public static void Destroy()
        {
            if (gInstance != null)
            {
                gInstance.Dispose();
                gInstance = null;
            }
        }

        public static event OnIsPartyChatActiveChangedDelegate OnIsPartyChatActiveChanged
        {
            add
            {
                OnIsPartyChatActiveChangedDelegate handler;
                OnIsPartyChatActiveChangedDelegate newHandler;
                // Lock-free update: read the current delegate, build the combined one, and store
                // it only if the field still holds what was read. If another thread changed the
                // field meanwhile, CompareExchange returns that other value, the comparison fails,
                // and the loop retries with the fresh delegate, so neither addition is lost.
                while (true) { 
                    handler = m_OnIsPartyChatActiveChanged;
                    newHandler = (OnIsPartyChatActiveChangedDelegate)Delegate.Combine(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnIsPartyChatActiveChanged, newHandler, handler) == handler) { break; }
                }
            }
            remove
            {
                OnIsPartyChatActiveChangedDelegate handler;
                OnIsPartyChatActiveChangedDelegate newHandler;
                while (true) { 
                    handler = m_OnIsPartyChatActiveChanged;
                    // Delegate.Remove returns the input unchanged when value is not subscribed,
                    // and returns null once the last handler is removed; the thunks treat null as
                    // no subscribers.
                    newHandler = (OnIsPartyChatActiveChangedDelegate)Delegate.Remove(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnIsPartyChatActiveChanged, newHandler, handler) == handler) { break; }
                }
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap loop as OnIsPartyChatActiveChanged, applied to
        /// m_OnIsPartyChatSuppressedChanged.
        /// </summary>
        public static event OnIsPartyChatSuppressedChangedDelegate OnIsPartyChatSuppressedChanged
        {
            add
            {
                OnIsPartyChatSuppressedChangedDelegate handler;
                OnIsPartyChatSuppressedChangedDelegate newHandler;
                while (true) { 
                    handler = m_OnIsPartyChatSuppressedChanged;
                    newHandler = (OnIsPartyChatSuppressedChangedDelegate)Delegate.Combine(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnIsPartyChatSuppressedChanged, newHandler, handler) == handler) { break; }
                }
            }
            remove
            {
                OnIsPartyChatSuppressedChangedDelegate handler;
                OnIsPartyChatSuppressedChangedDelegate newHandler;
                while (true) { 
                    handler = m_OnIsPartyChatSuppressedChanged;
                    newHandler = (OnIsPartyChatSuppressedChangedDelegate)Delegate.Remove(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnIsPartyChatSuppressedChanged, newHandler, handler) == handler) { break; }
                }
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap loop again, applied to m_OnPartyChatViewChanged.
        /// </summary>
        public static event OnPartyChatViewChangedDelegate OnPartyChatViewChanged
        {
            add
            {
                OnPartyChatViewChangedDelegate handler;
                OnPartyChatViewChangedDelegate newHandler;
                while (true) { 
                    handler = m_OnPartyChatViewChanged;
                    newHandler = (OnPartyChatViewChangedDelegate)Delegate.Combine(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnPartyChatViewChanged, newHandler, handler) == handler) { break; }
                }
            }
            remove
            {
                OnPartyChatViewChangedDelegate handler;
                OnPartyChatViewChangedDelegate newHandler;
                while (true) { 
                    handler = m_OnPartyChatViewChanged;
                    newHandler = (OnPartyChatViewChangedDelegate)Delegate.Remove(handler, value);
                    if (System.Threading.Interlocked.CompareExchange(ref m_OnPartyChatViewChanged, newHandler, handler) == handler) { break; }
                }
            }
        }

        /// <summary>
        /// Each call queries the native plugin; nothing is cached on the managed side.
        /// </summary>
        public static bool IsPartyChatActive()
        {
            return PartyChatPlugin.PartyChat_IsPartyChatActive();
        }

        public static void SetIsPartyChatSuppressed(bool val)
        {
            PartyChatPlugin.PartyChat_SetIsPartyChatSuppressed(val);
        }

        public static bool GetIsPartyChatSuppressed()
        {
            return PartyChatPlugin.PartyChat_GetIsPartyChatSuppressed();
        }

        /// <summary>
        /// The operation's handle is passed as native userData so that
        /// ObjectGetPartyChatViewAsyncThunk can find it when the result arrives. The native call's
        /// return value goes to op.Validate, whose result is returned to the caller.
        /// </summary>
        public static GetObjectAsyncOp<PartyChatView> GetPartyChatViewAsync(GetObjectAsyncOp<PartyChatView>.GetObjectAsyncCallback callback)
        {
            var op = new GetObjectAsyncOp<PartyChatView>(callback);
            return op.Validate(PartyChatPlugin.PartyChat_GetPartyChatViewAsync(ObjectGetPartyChatViewAsyncThunk, op.GetHandle()));
        }
    }
}
