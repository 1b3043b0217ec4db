/*
 * Wraps one native session-member handle and exposes its data as properties. Ids, flags and enum
 * values are read from the native side on every access. Strings, the join time and the four nested
 * lists are fetched into the cached fields. The handle comes from the constructor or SetNativePtr,
 * and Dispose or the finalizer releases it once and then zeroes it. The two setters push string
 * arrays straight to the native member.
 */
using System;
using System.Runtime.InteropServices;

using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MultiplayerSessionMember : IWrappedObject, IDisposable
    {
        /// <summary>
        /// Native member handle. IntPtr.Zero means no handle is held, and Dispose relies on that to
        /// avoid releasing twice.
        /// </summary>
        private IntPtr m_Self;
#region Cached Marshal fields
        /// <summary>
        /// Backing stores for the lazily filled properties below. Once a list field is set, the
        /// same wrapper is reused and never rebuilt, even if the native member changes.
        /// </summary>
        private string m_DeviceToken;

        private EncountersList m_Encounters;
        
        private string m_Gamertag;

        private GroupsList m_Groups;

        private DateTime m_JoinTime;

        private string m_MatchmakingResultServerMeasurementsJson;

        private string m_MemberCustomConstantsJson;

        private string m_MemberCustomPropertiesJson;

        private MultiplayerQualityOfServiceMeasurementsList m_MemberMeasurements;

        private string m_MemberServerMeasurementsJson;

        private MultiplayerSessionMemberList m_MembersInGroup;

        private string m_SecureDeviceAddressBase64;

        private string m_XboxUserId;

#endregion //Cached Marshal fields
        /// <summary>
        /// A null array is sent with count 0; otherwise the array's own length is sent. For
        /// example, {"a","b"} goes out with count 2.
        /// </summary>
        public void SetEncounters(string[] data) { MultiplayerSessionMemberPlugin.MultiplayerSessionMember_SetEncounters(m_Self, data, (uint)(data != null ? data.Length : 0)); }
        public void SetGroups(string[] data) { MultiplayerSessionMemberPlugin.MultiplayerSessionMember_SetGroups(m_Self, data, (uint)(data != null ? data.Length : 0)); }

        /// <summary>
        /// Read from the native member on every access; nothing is cached.
        /// </summary>
        public uint      ActiveTitleId { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_ActiveTitleId(m_Self); } }

        /// <summary>
        /// The native getter is wrapped in a lambda, so Utils.MarshalCachedString decides whether
        /// to call it or use the cached m_DeviceToken.
        /// </summary>
        public string    DeviceToken { get { return Utils.MarshalCachedString(ref m_DeviceToken, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_DeviceToken(m_Self); }); } }

        /// <summary>
        /// The list wrapper is built from the native list handle on first access, and that same
        /// instance is returned every time after.
        /// </summary>
        public EncountersList    Encounters { get { if(m_Encounters == null) { m_Encounters = new EncountersList(MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Encounters(m_Self)); } return m_Encounters; } }

        public string    Gamertag { get { return Utils.MarshalCachedString(ref m_Gamertag, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Gamertag(m_Self); }); } }

        public GroupsList    Groups { get { if(m_Groups == null) { m_Groups = new GroupsList(MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Groups(m_Self)); } return m_Groups; } }

        public uint      InitializationEpisode { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_InitializationEpisode(m_Self); } }

        /// <summary>
        /// The native int is cast to the enum without a range check, so an unknown code comes
        /// through as an unnamed enum value.
        /// </summary>
        public MultiplayerMeasurementFailure InitializationFailureCause { get { return (MultiplayerMeasurementFailure)MultiplayerSessionMemberPlugin.MultiplayerSessionMember_InitializationFailureCause(m_Self); } }

        /// <summary>
        /// Only a native value of exactly 1 counts as true; 0 or any other number gives false.
        /// </summary>
        public bool      InitializeRequested { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_InitializeRequested(m_Self) == 1; } }

        public bool      IsCurrentUser { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_IsCurrentUser(m_Self) == 1; } }

        public bool      IsTurnAvailable { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_IsTurnAvailable(m_Self) == 1; } }

        public DateTime  JoinTime
        {
            // JoinTime uses the DateTime variant of the cache helper, and m_JoinTime starts at
            // default(DateTime).
            get { return Utils.MarshalCachedDateTime(ref m_JoinTime, () =>
                                        { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_JoinTime(m_Self);
                                        });
                }
        }

        public string    MatchmakingResultServerMeasurementsJson { get { return Utils.MarshalCachedString(ref m_MatchmakingResultServerMeasurementsJson, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MatchmakingResultServerMeasurementsJson(m_Self); }); } }

        public string    MemberCustomConstantsJson { get { return Utils.MarshalCachedString(ref m_MemberCustomConstantsJson, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberCustomConstantsJson(m_Self); }); } }

        public string    MemberCustomPropertiesJson { get { return Utils.MarshalCachedString(ref m_MemberCustomPropertiesJson, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberCustomPropertiesJson(m_Self); }); } }

        public uint      MemberId { get { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberId(m_Self); } }

        /// <summary>
        /// Follows the same lazy pattern as Encounters: the measurements list keeps the native list
        /// handle it was first built from.
        /// </summary>
        public MultiplayerQualityOfServiceMeasurementsList    MemberMeasurements { get { if(m_MemberMeasurements == null) { m_MemberMeasurements = new MultiplayerQualityOfServiceMeasurementsList(MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberMeasurements(m_Self)); } return m_MemberMeasurements; } }

        public string    MemberServerMeasurementsJson { get { return Utils.MarshalCachedString(ref m_MemberServerMeasurementsJson, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberServerMeasurementsJson(m_Self); }); } }

        public MultiplayerSessionMemberList    MembersInGroup { get { if(m_MembersInGroup == null) { m_MembersInGroup = new MultiplayerSessionMemberList(MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MembersInGroup(m_Self)); } return m_MembersInGroup; } }

        public NetworkAddressTranslationSetting Nat { get { return (NetworkAddressTranslationSetting)MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Nat(m_Self); } }

        public string    SecureDeviceAddressBase64 { get { return Utils.MarshalCachedString(ref m_SecureDeviceAddressBase64, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_SecureDeviceAddressBase64(m_Self); }); } }

        public MultiplayerSessionMemberStatus    Status { get { return (MultiplayerSessionMemberStatus)MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Status(m_Self); } }

        public string    XboxUserId { get { return Utils.MarshalCachedString(ref m_XboxUserId, () => { return MultiplayerSessionMemberPlugin.MultiplayerSessionMember_XboxUserId(m_Self); }); } }

        /// <summary>
        /// The given handle becomes this wrapper's own: Dispose or the finalizer will pass it to
        /// MultiplayerSessionMember_Dispose.
        /// </summary>
        public MultiplayerSessionMember(IntPtr self) { SetNativePtr(self); }

        /// <summary>
        /// Starts with no handle, so Dispose does nothing until SetNativePtr supplies one.
        /// </summary>
        public MultiplayerSessionMember()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the handle without releasing the previous one or clearing the cached list
        /// wrappers, so those lists still come from the earlier member.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// Releases the native member if Dispose was never called. Dispose zeroes the handle, so
        /// running it again here is a no-op.
        /// </summary>
        ~MultiplayerSessionMember()
        {
            Dispose();
        }

        /// <summary>
        /// Releases only the member handle. The cached list wrappers are separate objects and are
        /// not disposed here.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Dispose(m_Self);
                // Clearing the handle after release keeps a later call, including the finalizer's,
                // from releasing it a second time.
                m_Self = IntPtr.Zero;
            }
        }
    }
}
