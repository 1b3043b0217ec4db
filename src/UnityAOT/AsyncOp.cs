using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityAOT
{
    /// <summary>
    /// A native object held by a managed wrapper through its handle.
    /// </summary>
    public interface IWrappedObject
    {
        void SetNativePtr(IntPtr self);
        IntPtr GetNativePtr();
    }

    public delegate void ObjectResultCallback(uint result, IntPtr lresult, IntPtr userData);
    public delegate void GenericActionCallback(uint result, IntPtr userData);
    public delegate void GenericBoolCallback(uint result, bool lresult, IntPtr userData);

    /// <summary>
    /// Marks a static method that native code calls back; ahead-of-time builds read it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    /// <summary>
    /// Holds one GCHandle per object, which native code keeps as user data.
    /// </summary>
    public static class GCSys<T> where T : class
    {
        public static IntPtr SetupHandle(ref GCHandle handle, T obj)
        {
            if (!handle.IsAllocated)
            {
                handle = GCHandle.Alloc(obj);
            }
            return GCHandle.ToIntPtr(handle);
        }

        public static void FreeHandle(ref GCHandle handle)
        {
            if (handle.IsAllocated)
            {
                handle.Free();
            }
        }
    }

    /// <summary>
    /// An asynchronous native call. Its handle goes to native code as user data and keeps the
    /// operation alive until FreeHandle; the thunk finds the operation through GetMyObject.
    /// </summary>
    public abstract class AsyncOp<T> where T : AsyncOp<T>
    {
        /// <summary>
        /// E_FAIL, the result of an operation that native code refused to start.
        /// </summary>
        public const uint E_FAIL = 0x80004005;

        static readonly Dictionary<long, object> s_Live = new Dictionary<long, object>();
        static long s_NextHandle;
        long m_Handle;

        public bool IsComplete { get; private set; }
        public uint ResultCode { get; private set; }
        public bool Success { get { return IsComplete && ResultCode == 0; } }

        public static T GetMyObject(IntPtr handle)
        {
            lock (s_Live)
            {
                object op;
                return s_Live.TryGetValue(handle.ToInt64(), out op) ? (T)op : null;
            }
        }

        public IntPtr GetHandle()
        {
            lock (s_Live)
            {
                if (m_Handle == 0)
                {
                    m_Handle = ++s_NextHandle;
                    s_Live[m_Handle] = this;
                }
                return new IntPtr(m_Handle);
            }
        }

        public void FreeHandle()
        {
            lock (s_Live)
            {
                s_Live.Remove(m_Handle);
            }
        }

        /// <summary>
        /// Takes whether native code accepted the call; a refused call fails at once.
        /// </summary>
        public T Validate(bool started)
        {
            if (!started)
            {
                FreeHandle();
                Finish(E_FAIL);
            }
            return (T)this;
        }

        /// <summary>
        /// Records the outcome and calls the callback; an exception from it is logged, not
        /// rethrown.
        /// </summary>
        protected void Finish(uint result)
        {
            ResultCode = result;
            IsComplete = true;
            try
            {
                InvokeCallback();
            }
            catch (Exception e)
            {
                LogException(UnityPlugin.Utils.FormatException(e));
            }
        }

        protected abstract void InvokeCallback();

        protected virtual void LogException(string message)
        {
            UnityPlugin.MultiplayerLog.LogCallbackException(message);
        }
    }

    /// <summary>
    /// An operation with no result but its code.
    /// </summary>
    public class ActionAsyncOp : AsyncOp<ActionAsyncOp>
    {
        public delegate void ActionAsyncCallback(ActionAsyncOp op);

        ActionAsyncCallback m_Callback;
        Action<string> m_LogException;

        public ActionAsyncOp(ActionAsyncCallback callback, Action<string> logException)
        {
            m_Callback = callback;
            m_LogException = logException;
        }

        public void Complete(uint result)
        {
            Finish(result);
        }

        protected override void InvokeCallback()
        {
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }

        protected override void LogException(string message)
        {
            m_LogException(message);
        }

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void GenericActionThunk(uint result, IntPtr userData)
        {
            try
            {
                ActionAsyncOp op = GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }
    }

    /// <summary>
    /// An operation whose result is a native object, wrapped in a T when the handle is not zero.
    /// </summary>
    public class GetObjectAsyncOp<T> : AsyncOp<GetObjectAsyncOp<T>> where T : class, IWrappedObject, new()
    {
        public delegate void GetObjectAsyncCallback(GetObjectAsyncOp<T> op);

        GetObjectAsyncCallback m_Callback;

        public T Result { get; private set; }

        public GetObjectAsyncOp(GetObjectAsyncCallback callback)
        {
            m_Callback = callback;
        }

        public void Complete(uint result, IntPtr lresult)
        {
            if (lresult != IntPtr.Zero)
            {
                T wrapped = new T();
                wrapped.SetNativePtr(lresult);
                Result = wrapped;
            }
            Finish(result);
        }

        protected override void InvokeCallback()
        {
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }
    }
}
