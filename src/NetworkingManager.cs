/*
 * Starts the native networking plugin and creates secure tunnels asynchronously.
 * CreateSecureTunnelAsync wraps the caller's callback in a GetObjectAsyncOp and hands that op's
 * handle to native code as user data. When creation finishes, native code calls
 * OnCreateAssociationAsyncFinishedThunk, which finds the op again through that handle, completes
 * it with the native result pointer and frees the handle. NetworkingManagerPlugin also declares
 * the native registrations used by SecureTunnel and SecureTunnelListener, each returning a token
 * and pointer that go back to a matching _Dispose call.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class NetworkingManager : IDisposable
    {
        /// <summary>
        /// Calls InitializePlugin with creation flags 0 and ignores the integer it returns.
        /// </summary>
        public static void Create()
        {
            NetworkingManagerPlugin.InitializePlugin(0);
        }

        /// <summary>
        /// Empty because the manager keeps no instance state; all work goes through static members.
        /// </summary>
        public void Dispose()
        {
        }

        public static GetObjectAsyncOp<SecureTunnel> CreateSecureTunnelAsync(string templateName, SecureDeviceAddress target, GetObjectAsyncOp<SecureTunnel>.GetObjectAsyncCallback callback = null)
        {
            GetObjectAsyncOp<SecureTunnel> ret = new GetObjectAsyncOp<SecureTunnel>(callback);
            // target must not be null, since GetNativePtr is called on it. The op's handle travels
            // as userData, and Validate gets the native bool saying whether the call was accepted.
            return ret.Validate(NetworkingManagerPlugin.NetworkingManager_CreateAssociationAsync(templateName, target.GetNativePtr(), OnCreateAssociationAsyncFinishedThunk, ret.GetHandle()));
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        static void OnCreateAssociationAsyncFinishedThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // userData is the handle from ret.GetHandle(), and GetMyObject turns it back into
                // the op. A null result means there is no op left to complete.
                GetObjectAsyncOp<SecureTunnel> self = AsyncOp<GetObjectAsyncOp<SecureTunnel>>.GetMyObject(userData);
                if (self != null)
                {
                    self.Complete(result, lresult);
                    // The handle is freed only after Complete, so the op can still be found while
                    // its result is delivered.
                    self.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // Any exception is caught and sent to the native log so that none escapes back
                // into the native caller of this callback.
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }
    }

    class NetworkingManagerPlugin
    {
        [DllImport("Multiplayer")]
        public extern static int InitializePlugin(UInt32 creationFlags);

        /// <summary>
        /// The template name is marshalled as a UTF-16 string (LPWStr).
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static bool NetworkingManager_CreateAssociationAsync([MarshalAs(UnmanagedType.LPWStr)]string templateName, IntPtr secureDeviceAddress, ObjectResultCallback callback, IntPtr userData);

        [DllImport("Multiplayer")]
        public extern static bool NetworkingManager_RecreateAssociationAsync([MarshalAs(UnmanagedType.LPWStr)]string templateName, IntPtr secureDeviceAddress, ObjectResultCallback callback, IntPtr userData);

        [DllImport("Multiplayer")]
        public extern static void CreateAssociationAsyncResult_Dispose(IntPtr self);

        /// <summary>
        /// Registers a callback for incoming associations. The event token and template pointer
        /// come back through out parameters; SecureTunnelListener keeps both and passes them to the
        /// matching _Dispose.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static void NetworkingManager_CreateAssociationIncomingEvent([MarshalAs(UnmanagedType.LPWStr)]string templateName, SecureTunnelListener.OnIncomingSecureTunnelThunkDelegate callback, IntPtr SecureTunnelListenerSelf, out long token, out IntPtr secureDeviceAssociationTemplate);

        [DllImport("Multiplayer")]
        public extern static void NetworkingManager_CreateAssociationIncomingEvent_Dispose(long token, IntPtr secureDeviceAssociationTemplate);

        [DllImport("Multiplayer")]
        public extern static bool NetworkingManager_DestroyAssociation(IntPtr secureDeviceAssociation, GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// The out secureDeviceAssociation is written into the caller's own field by
        /// SecureTunnel.SetNativePtr, replacing the pointer it held before, and the token goes back
        /// into the matching _Dispose.
        /// </summary>
        [DllImport("Multiplayer")]
        public extern static void NetworkingManager_CreateAssociationStateChangedEvent(SecureTunnel.OnStateChangedThunkDelegate callback, IntPtr userData, out long token, out IntPtr secureDeviceAssociation);

        [DllImport("Multiplayer")]
        public extern static void NetworkingManager_CreateAssociationStateChangedEvent_Dispose(long token, IntPtr secureDeviceAssociation);
    }
}
