/*
 * Wraps native secure device association templates. Static members look a template up by name or
 * fetch them all as a SecureDeviceAssociationTemplateList, and return null on a zero native
 * pointer. An instance forwards reads to SecureDeviceAssociationTemplatePlugin with its handle.
 * Socket descriptions are wrapped on the first non-zero result and reused, names go through
 * Utils.MarshalCachedString, and enums are cast from native uint values on each read. The list
 * makes a new template wrapper per index, and each wrapper disposes its own handle from Dispose or
 * its finalizer.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class SecureDeviceAssociationTemplate : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private SecureDeviceSocketDescription m_AcceptorSocketDescription;

        private SecureDeviceSocketDescription m_InitiatorSocketDescription;

        private String m_Name;

        private String m_RelyingParty;

        public static SecureDeviceAssociationTemplateList Templates
        {
            get
            {
                // Not cached: every read makes a new native call and a new list wrapper, so
                // repeated reads yield distinct list objects.
                var result = SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_Templates();
                if (result == IntPtr.Zero)
                {
                    return null;
                }
                return new SecureDeviceAssociationTemplateList(result);
            }
        }
        public static SecureDeviceAssociationTemplate GetTemplateByName(String templateName)
        {
            // The name is passed as a UTF-16 string per the LPWStr marshaling below; a zero result
            // returns null.
            var result = SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_GetTemplateByName(templateName);
            if (result == IntPtr.Zero)
            {
                return null;
            }
            return new SecureDeviceAssociationTemplate(result);
        }
        public SecureDeviceSocketDescription AcceptorSocketDescription
        {
            get
            {
                // Only a non-zero pointer is stored; a zero result leaves the field null, so the
                // next read calls native again. The stored SecureDeviceSocketDescription has its
                // own finalizer and is not disposed by this template's Dispose.
                if (m_AcceptorSocketDescription == null)
                {
                    var result = SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_AcceptorSocketDescription(m_Self);
                    if (result != IntPtr.Zero)
                    {
                        m_AcceptorSocketDescription = new SecureDeviceSocketDescription(result);
                    }
                }
                return m_AcceptorSocketDescription;
            }
        }
        public SecureDeviceAssociationUsage AllowedUsages
        {
            get
            {
                // The native uint is cast to SecureDeviceAssociationUsage with no range check, so
                // unknown values pass through as is.
                return (Multiplayer.SecureDeviceAssociationUsage)SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_AllowedUsages(m_Self);
            }
        }
        public SecureDeviceSocketDescription InitiatorSocketDescription
        {
            get
            {
                // Same lazy pattern as AcceptorSocketDescription, kept in a separate field.
                if (m_InitiatorSocketDescription == null)
                {
                    var result = SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_InitiatorSocketDescription(m_Self);
                    if (result != IntPtr.Zero)
                    {
                        m_InitiatorSocketDescription = new SecureDeviceSocketDescription(result);
                    }
                }
                return m_InitiatorSocketDescription;
            }
        }
        /// <summary>
        /// Despite the Get prefix this is a property; it reads the native requirement fresh each
        /// time and casts it to MultiplayerSessionRequirement.
        /// </summary>
        public MultiplayerSessionRequirement GetMultiplayerSessionRequirement
        {
            get
            {
                return (Multiplayer.MultiplayerSessionRequirement)SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_MultiplayerSessionRequirement(m_Self);
            }
        }
        public String Name
        {
            get
            {
                // Name and RelyingParty each pass their own field by reference, so the helper's
                // result for one is stored apart from the other.
                return Utils.MarshalCachedString(ref m_Name, () =>
                {
                    return SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_Name(m_Self);
                });
            }
        }
        public String RelyingParty
        {
            get
            {
                return Utils.MarshalCachedString(ref m_RelyingParty, () =>
                {
                    return SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_RelyingParty(m_Self);
                });
            }
        }
        public SecureDeviceAssociationTemplate(IntPtr self)
        {
            SetNativePtr(self);
        }
        public SecureDeviceAssociationTemplate()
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
        /// Lets collection dispose the native handle if Dispose was never called; Dispose zeroes
        /// m_Self, so this later call does nothing.
        /// </summary>
        ~SecureDeviceAssociationTemplate()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                SecureDeviceAssociationTemplatePlugin.SecureDeviceAssociationTemplate_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }

    public class SecureDeviceAssociationTemplateList : UnityAOT.WrappedCachedList<SecureDeviceAssociationTemplate>
    {
        public SecureDeviceAssociationTemplateList(System.IntPtr self) : base(self)
        {
        }
        public SecureDeviceAssociationTemplateList() : base()
        {
        }
        protected override SecureDeviceAssociationTemplate CreateIthElement(System.Int32 i)
        {
            // Each call wraps the element pointer in a new template with its own finalizer; the
            // Int32 index is cast to UInt32, so indexes 0 through Length-1 pass unchanged.
            System.IntPtr result = SecureDeviceAssociationTemplateListPlugin.SecureDeviceAssociationTemplateList_GetAt(m_Self, (System.UInt32)i);
            return new SecureDeviceAssociationTemplate(result);
        }
        protected override void SetupLength()
        {
            this.Length = SecureDeviceAssociationTemplateListPlugin.SecureDeviceAssociationTemplateList_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            // Disposes the native list handle; templates already created keep their own handles
            // and dispose them themselves.
            SecureDeviceAssociationTemplateListPlugin.SecureDeviceAssociationTemplateList_Dispose(m_Self);
        }
    }

    public class SecureDeviceAssociationTemplateListPlugin
    {
        /// <summary>
        /// Length and GetAt take the native list handle; GetAt's idx is the UInt32 index from
        /// CreateIthElement.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplateList_Length")]
        public static extern uint SecureDeviceAssociationTemplateList_Length(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplateList_GetAt")]
        public static extern System.IntPtr SecureDeviceAssociationTemplateList_GetAt(System.IntPtr self, uint idx);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplateList_Dispose")]
        public static extern void SecureDeviceAssociationTemplateList_Dispose(System.IntPtr self);
    }

    public class SecureDeviceAssociationTemplatePlugin
    {
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_Templates")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_Templates();

        /// <summary>
        /// LPWStr marshals templateName as a null-terminated UTF-16 string for the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_GetTemplateByName")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_GetTemplateByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.String templateName);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_AcceptorSocketDescription")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_AcceptorSocketDescription(System.IntPtr self);

        /// <summary>
        /// AllowedUsages and MultiplayerSessionRequirement return raw uint values that the wrapper
        /// casts to enums.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_AllowedUsages")]
        public static extern uint SecureDeviceAssociationTemplate_AllowedUsages(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_InitiatorSocketDescription")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_InitiatorSocketDescription(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_MultiplayerSessionRequirement")]
        public static extern uint SecureDeviceAssociationTemplate_MultiplayerSessionRequirement(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_Name")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_Name(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_RelyingParty")]
        public static extern System.IntPtr SecureDeviceAssociationTemplate_RelyingParty(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociationTemplate_Dispose")]
        public static extern void SecureDeviceAssociationTemplate_Dispose(System.IntPtr self);
    }
}
