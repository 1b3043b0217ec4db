/*
 * Wraps a native session reference identified by service configuration id, session name and
 * template name. Instances come from Create, which builds the native object from the three
 * strings, or from pointers handed out by other wrappers such as PartyView. The three strings are
 * read through the plugin. Equality, hashing and conversion to ServicesMultiplayerSessionReference
 * all use those strings rather than the native pointer. As a result, wrappers around different
 * native objects compare equal when their strings match ignoring case.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class WindowsMultiplayerSessionReference : IWrappedObject, IDisposable, IEquatable<WindowsMultiplayerSessionReference>
    {
        private IntPtr m_Self;

        private String m_ServiceConfigurationId;

        private String m_SessionName;

        private String m_SessionTemplateName;

        /// <summary>
        /// Argument order is session name, service configuration id, then template name. A zero
        /// pointer from the plugin is returned as null rather than as an empty wrapper.
        /// </summary>
        public static WindowsMultiplayerSessionReference Create(String sessionName, String serviceConfigId, String sessionTemplateName)
        {
            var self = WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_Create(sessionName, serviceConfigId, sessionTemplateName);
            if(self == IntPtr.Zero) {
                return null;
            }
            return new WindowsMultiplayerSessionReference(self);
        }

        public String ServiceConfigurationId
        {
            get
            {
                // Each of the three string getters passes its field by ref, together with a lambda
                // that reads from the native side, to Utils.MarshalCachedString.
                return Utils.MarshalCachedString(ref m_ServiceConfigurationId, () => { return WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_ServiceConfigurationId(m_Self); });
            }
        }

        public String SessionName
        {
            get
            {
                return Utils.MarshalCachedString(ref m_SessionName, () => { return WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_SessionName(m_Self); });
            }
        }

        public String SessionTemplateName
        {
            get
            {
                return Utils.MarshalCachedString(ref m_SessionTemplateName, () => { return WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_SessionTemplateName(m_Self); });
            }
        }

        public WindowsMultiplayerSessionReference(IntPtr self)
        {
            SetNativePtr(self);
        }

        public WindowsMultiplayerSessionReference()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the pointer as given; the old pointer is not released and the three cached
        /// strings stay as they were.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~WindowsMultiplayerSessionReference()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Zeroing m_Self after release makes later Dispose calls, including the
                // finalizer's, do nothing.
                WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        public ServicesMultiplayerSessionReference ToServicesMultiplayerSessionReference()
        {
            // Reads the three strings through the properties and passes them in session name,
            // service configuration id, template name order. The result is a new native object
            // wrapped in a new ServicesMultiplayerSessionReference.
            return new ServicesMultiplayerSessionReference(ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_Create(SessionName, ServiceConfigurationId, SessionTemplateName));
        }

        public override int GetHashCode() 
        { 
            // Hashes each string with the same current-culture, case-insensitive comparer that
            // Equals uses, so values that compare equal also hash equally. For example, names that
            // differ only in case produce the same three hashes and therefore the same OR of them.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(SessionName) 
                | StringComparer.CurrentCultureIgnoreCase.GetHashCode(ServiceConfigurationId) 
                | StringComparer.CurrentCultureIgnoreCase.GetHashCode(SessionTemplateName); 
        } 

        public bool Equals(WindowsMultiplayerSessionReference other) 
        { 
            // All three strings must match under a current-culture, case-insensitive comparison;
            // for example, "Lobby" and "LOBBY" as session names count as equal.
            return other != null 
                && string.Equals(other.ServiceConfigurationId, ServiceConfigurationId, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(other.SessionName, SessionName, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(other.SessionTemplateName, SessionTemplateName, StringComparison.CurrentCultureIgnoreCase); 
        } 

        public override bool Equals(object obj) 
        { 
            if (obj == null) 
            { 
                return false; 
            } 
 
            // Objects of any other type fail the as-cast and return false.
            var other = obj as WindowsMultiplayerSessionReference; 
            if (other == null) 
            { 
                return false; 
            } 
            return Equals(other); 
        } 
 
        public static bool operator ==(WindowsMultiplayerSessionReference a, WindowsMultiplayerSessionReference b) 
        { 
            // The casts to object bypass this operator, which would otherwise call itself. When
            // either side is null, Object.Equals returns true only if both are null.
            if (((object)a == null) || ((object)b == null)) 
            { 
                return Object.Equals(a, b); 
            } 

            return a.Equals(b); 
        } 
 
        public static bool operator !=(WindowsMultiplayerSessionReference a, WindowsMultiplayerSessionReference b) 
        { 
            // Here a == null calls the overloaded == above, which handles nulls through its object
            // casts, so the result is always the negation of ==.
            if (a == null || b == null) 
            { 
                return !Object.Equals(a, b); 
            } 

            return !(a.Equals(b)); 
        } 
    }
}
