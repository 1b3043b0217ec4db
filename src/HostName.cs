/*
 * Wraps a native host-name handle from the "Multiplayer" library. HostNamePlugin declares the
 * P/Invoke entry points, and HostName calls them with its stored pointer. Each of the three string
 * properties passes its own backing field by reference to Utils.MarshalCachedString, along with a
 * lambda that fetches the native string pointer. Type is read again on every access. Every
 * property passes m_Self exactly as it was set by the IntPtr constructor or SetNativePtr.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class HostNamePlugin 
    {
	    [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="HostName_CanonicalName")]
	    public static extern System.IntPtr HostName_CanonicalName(System.IntPtr self);

	    [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="HostName_DisplayName")]
	    public static extern System.IntPtr HostName_DisplayName(System.IntPtr self);

	    [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="HostName_RawName")]
	    public static extern System.IntPtr HostName_RawName(System.IntPtr self);

	    /// <summary>
	    /// Returns a raw number that the Type property casts to HostNameType, whether or not it is
	    /// a defined member.
	    /// </summary>
	    [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="HostName_Type")]
	    public static extern uint HostName_Type(System.IntPtr self);

	    [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="HostName_Dispose")]
	    public static extern void HostName_Dispose(System.IntPtr self);
    }

    public class HostName : IWrappedObject, IDisposable
    {
	    private IntPtr		    m_Self;
	    private String	        m_CanonicalName;
	    private String	        m_DisplayName;
	    private String	        m_RawName;

        public String CanonicalName
        {
            get
            {
                // The field is passed by reference so the helper can store the marshaled string in
                // it; the lambda only makes the native fetch.
                return Utils.MarshalCachedString(ref m_CanonicalName, () =>
                {
                    return HostNamePlugin.HostName_CanonicalName(m_Self);
                });
            }
        }
        public String DisplayName
        {
            get
            {
                return Utils.MarshalCachedString(ref m_DisplayName, () =>
                {
                    return HostNamePlugin.HostName_DisplayName(m_Self);
                });
            }
        }
        public String RawName
        {
            get
            {
                return Utils.MarshalCachedString(ref m_RawName, () =>
                {
                    return HostNamePlugin.HostName_RawName(m_Self);
                });
            }
        }
        public HostNameType Type
        {
            get
            {
                return (Multiplayer.HostNameType)HostNamePlugin.HostName_Type(m_Self);
            }
        }
	    public HostName(IntPtr self)
	    {
		    SetNativePtr(self);
	    }
	    public HostName()
	    {
		    m_Self = IntPtr.Zero;
	    }
	    public void SetNativePtr(IntPtr self)
	    {
		    m_Self = self;
	    }
	    public IntPtr GetNativePtr()
	    {
		    return m_Self;
	    }
	    /// <summary>
	    /// Passes m_Self to the native dispose entry point; nothing else in this class invokes it,
	    /// so the caller owns this call.
	    /// </summary>
	    public void Dispose()
	    {
		    HostNamePlugin.HostName_Dispose(m_Self);
	    }
    }
}
