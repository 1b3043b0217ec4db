/*
 * Wraps a native session-properties handle. Scalar fields such as Closed and JoinRestriction are
 * read live on each access. Strings go through the cached-string helper, and the keyword,
 * server-candidate and turn lists are built once and reused. The setters write the join
 * restriction, keywords and turn collection straight to the native object. The handle is given at
 * construction or through SetNativePtr and released once by Dispose or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MultiplayerSessionProperties : IWrappedObject, IDisposable
    {
        /// <summary>
        /// Native properties handle. Zero means none is held, which stops Dispose from releasing it
        /// twice.
        /// </summary>
        private IntPtr m_Self;
#region Cached Marshal fields
        private string m_HostDeviceToken;
        
        private KeywordsList m_Keywords;

        private string m_MatchmakingServerConnectionString;

        private string m_MatchmakingTargetSessionConstantsJson;

        private ServerConnectionStringCandidatesList m_ServerConnectionStringCandidates;

        private string m_SessionCustomPropertiesJson;

        private MultiplayerSessionMemberList m_TurnCollection;

#endregion //Cached Marshal fields
        /// <summary>
        /// The enum value goes to the native call as is, with no conversion.
        /// </summary>
        public void SetJoinRestriction(MultiplayerSessionJoinRestriction val) { MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_SetJoinRestriction(m_Self, val); }
        /// <summary>
        /// A null array is sent with count 0; otherwise the array length is sent, so three keywords
        /// go out with count 3.
        /// </summary>
        public void SetKeywords(string[] data) { MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_SetKeywords(m_Self, data, (uint)(data != null ? data.Length : 0)); }
        /// <summary>
        /// A null member is sent as IntPtr.Zero. The size is forwarded unchanged and is not checked
        /// here.
        /// </summary>
        public void SetTurnCollection(MultiplayerSessionMember val, uint size) { MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_SetTurnCollection(m_Self, val == null ? IntPtr.Zero : val.GetNativePtr(), size); }

        /// <summary>
        /// Only a native value of exactly 1 means closed.
        /// </summary>
        public bool      Closed { get { return MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_Closed(m_Self) == 1; } }

        public string    HostDeviceToken { get { return Utils.MarshalCachedString(ref m_HostDeviceToken, () => { return MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_HostDeviceToken(m_Self); }); } }

        public MultiplayerSessionJoinRestriction    JoinRestriction { get { return (MultiplayerSessionJoinRestriction)MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_JoinRestriction(m_Self); } }

        /// <summary>
        /// The wrapper is created on first read and then reused. SetKeywords does not reset this
        /// cached list wrapper.
        /// </summary>
        public KeywordsList    Keywords { get { if(m_Keywords == null) { m_Keywords = new KeywordsList(MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_Keywords(m_Self)); } return m_Keywords; } }

        public string    MatchmakingServerConnectionString { get { return Utils.MarshalCachedString(ref m_MatchmakingServerConnectionString, () => { return MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_MatchmakingServerConnectionString(m_Self); }); } }

        public string    MatchmakingTargetSessionConstantsJson { get { return Utils.MarshalCachedString(ref m_MatchmakingTargetSessionConstantsJson, () => { return MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_MatchmakingTargetSessionConstantsJson(m_Self); }); } }

        public ServerConnectionStringCandidatesList    ServerConnectionStringCandidates { get { if(m_ServerConnectionStringCandidates == null) { m_ServerConnectionStringCandidates = new ServerConnectionStringCandidatesList(MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_ServerConnectionStringCandidates(m_Self)); } return m_ServerConnectionStringCandidates; } }

        public string    SessionCustomPropertiesJson { get { return Utils.MarshalCachedString(ref m_SessionCustomPropertiesJson, () => { return MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_SessionCustomPropertiesJson(m_Self); }); } }

        /// <summary>
        /// Built once from the native turn-collection handle. SetTurnCollection does not replace
        /// this cached wrapper.
        /// </summary>
        public MultiplayerSessionMemberList    TurnCollection { get { if(m_TurnCollection == null) { m_TurnCollection = new MultiplayerSessionMemberList(MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_TurnCollection(m_Self)); } return m_TurnCollection; } }

        /// <summary>
        /// The wrapper takes the handle as its own and passes it to
        /// MultiplayerSessionProperties_Dispose on release.
        /// </summary>
        public MultiplayerSessionProperties(IntPtr self) { SetNativePtr(self); }

        public MultiplayerSessionProperties()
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
        /// Releases the native object if Dispose was never called. A second call does nothing
        /// because Dispose zeroes the handle.
        /// </summary>
        ~MultiplayerSessionProperties()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Only the properties handle is released. The cached list wrappers are not
                // disposed here.
                MultiplayerSessionPropertiesPlugin.MultiplayerSessionProperties_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
