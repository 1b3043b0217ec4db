/*
 * Defines the numeric vocabulary and native bindings for a multiplayer layer built on a native
 * library named "Multiplayer". It has enumerations whose integer values are exchanged with that
 * library, static P/Invoke classes whose entry points take a native object pointer, and managed
 * wrappers that own such a pointer. A wrapper is built around a pointer returned by a native call,
 * reads its properties by passing that pointer back to native getters, and frees the native object
 * in Dispose, which the finalizer also calls. In the second namespace, an EndPoint subclass packs
 * a native socket-address pointer into a 14-byte SocketAddress and rebuilds itself from one.
 */
namespace Multiplayer
{
    #region Enumerations

    /// <summary>
    /// Values are not in declaration order: InvalidMessage is 4, while the added and removed
    /// messages are 2 and 3, so anything mapping raw numbers must use the explicit values.
    /// </summary>
    public enum ChatMessageType
    {
        ChatVoiceDataMessage = 1,
        InvalidMessage       = 4,
        UserAddedMessage     = 2,
        UserRemovedMessage   = 3,
    };

    /// <summary>
    /// kMaxChatPacketTypes equals the number of real packet types (two), so it can size an array
    /// indexed by IncomingPacket (0) and OutgoingPacket (1).
    /// </summary>
    public enum  ChatPacketType
    {
        IncomingPacket   = 0,
        OutgoingPacket   = 1,
        kMaxChatPacketTypes = 2,
    };

    /// <summary>
    /// Each role is its own bit, so roles combine: Listener|Talker is 3, Talker|Bystander is 6, and
    /// None (0) means no role at all.
    /// </summary>
    [System.Flags]
    public enum ChatParticipantTypes
    {
        None      = 0,
        Listener  = 1,
        Talker    = 2,
        Bystander = 4,
    };

    /// <summary>
    /// These are single codes from 0 through 7, not bit flags, so two restrictions cannot be
    /// combined into one value.
    /// </summary>
    public enum ChatRestriction
    {
        None                     = 0,
        CannotListen             = 1,
        CannotTalk               = 2,
        NotInSameChannel         = 3,
        Muted                    = 4,
        NotAllowed               = 5,
        NotSignedIn              = 6,
        UnknownRelationship      = 7,
    };

    /// <summary>
    /// The period doubles at each step (20, 40, 80 ms), while the stored codes only count up 0, 1,
    /// 2, so the code is not the period itself.
    /// </summary>
    public enum ChatSessionPeriod
    {
        ChatPeriodOf20Milliseconds =    0,
        ChatPeriodOf40Milliseconds =    1,
        ChatPeriodOf80Milliseconds =    2,
    };
    
    public enum ChatUserTalkingMode
    {
        NotTalking        = 0,
        TalkingOverHeadset  = 1,
        TalkingOverKinect   = 2,
    };

    public enum EncodingQuality
    {
        Low    = 0,
        Normal = 1,
        High   = 2,
    };

    /// <summary>
    /// Levels run 0 through 4 in one-step increments, so a level can be compared numerically with a
    /// threshold, with Off lowest.
    /// </summary>
    public enum GameChatDiagnosticsTraceLevel    
    {
        Off      = 0,
        Error   = 1,
        Warning = 2,
        Info    = 3,
        Verbose = 4,
    };

    /// <summary>
    /// Each option is a distinct power of two from 0x1 to 0x40, so options combine with bitwise OR,
    /// for example kUseKinectAsCaptureSource|kDebugMessagesTurnedOn is 0x21.
    /// </summary>
    [System.Flags]
    public enum GameChatFlags
    {
        kUseKinectAsCaptureSource           = 0x1,
        kPreEncodeCallbackEnabled           = 0x2,
        kPostDecodeCallbackEnabled          = 0x4,
        kCombineCaptureBuffersIntoSinglePacket = 0x8,
        kPerformanceCountersEnabled         = 0x10,
        kDebugMessagesTurnedOn              = 0x20,
        kAutoMuteBadReputationUsers         = 0x40,
    };

    public enum HostNameType
    {
        DomainName =0,
        Ipv4        =1,
        Ipv6        =2,
        Bluetooth   =3,
    };


    /// <summary>
    /// Unknown is 0 and None is 1, so a field left at its default value reads as Unknown, not None;
    /// the same split holds for the measurement-failure and join-restriction enums below.
    /// </summary>
    public enum MultiplayerInitializationStage
    {
        Unknown          = 0,
        None             = 1,
        Joining          = 2,
        Measuring       = 3,
        Evaluating       = 4,        
        Failed           = 5,        
    };

    public enum MultiplayerMeasurementFailure
    {
        Unknown            = 0,
        None               = 1,
        Timeout            = 2,
        Latency            = 3,
        BandwidthUp        = 4,
        BandwidthDown      = 5,
        Group              = 6,
        Network            = 7,
        Episode            = 8,
    };

    public enum MultiplayerSessionJoinRestriction
    {
        Unknown     = 0,
        None        = 1,
        Local       = 2,
        Followed    = 3,
    };

    /// <summary>
    /// Reserved is 0, so an unset member status defaults to Reserved.
    /// </summary>
    public enum MultiplayerSessionMemberStatus
    {
        Reserved    = 0,
        Inactive    = 1,
        Ready       = 2,
        Active      = 3,
    };

    [System.Flags]
    public enum MultiplayerSessionRequirement
    {
        Required    = 0,
        Optional    = 1,
        None        = 2,
    };

    /// <summary>
    /// Unknown (0) is the default; the four known states are 1 through 4.
    /// </summary>
    public enum MultiplayerSessionStatus
    {
        Unknown     = 0,
        Active      = 1,
        Inactive    = 2,
        Pending     = 3,
        Reserved    = 4,
    };

    /// <summary>
    /// Visibility values are single codes 1 through 5, with 0 reserved for Unknown.
    /// </summary>
    public enum MultiplayerSessionVisibility
    {
        Unknown     = 0,
        Any           = 1,     
        Private       = 2,
        Visible       = 3,
        Full          = 4,
        Open          = 5,
    };

    /// <summary>
    /// The four write modes are numbered 0 through 3, so CreateNew is the default value.
    /// </summary>
    public enum MultiplayerSessionWriteMode
    {
        CreateNew                 = 0,
        UpdateOrCreateNew = 1,
        UpdateExisting           = 2,        
        SynchronizedUpdate = 3,        
    };

    public enum NetworkAddressTranslationSetting
    {
        Unknown     = 0,
        Open        = 1,
        Moderate    = 2,
        Strict      = 3,
    };

    /// <summary>
    /// The base type is uint because every value exceeds int.MaxValue (2147483647); for example
    /// 2278293506 only fits unsigned. Values are not listed in numeric order: the low word runs 1
    /// (InternalError) through 0xB (PartyJoinFailure), with 3, 4 and 6 absent.
    /// </summary>
    public enum PartyErrorStatus : uint
    {
        BadToken                        = 2278293506, //0x87DD0002 
        EmptyParty                = 2278293511, //0x87DD0007 
        InternalError               = 2278293505, //0x87DD0001 
        InvalidSecureDeviceAddress = 2278293509, //0x87DD0005 
        PartyActionRestricted     = 2278293512, //0x87DD0008 
        PartyAlreadyInTitle       = 2278293513, //0x87DD0009 
        PartyJoinFailure         = 2278293515, //0x87DD000B 
        QualityOfSerivceFailed   = 2278293514, //0x87DD000A 
    };

    /// <summary>
    /// The only member is zero, so PartyViewDefault means no bits are set.
    /// </summary>
    [System.Flags]
    public enum PartyFlags
    {
        PartyViewDefault    = 0x0,            
    };

    /// <summary>
    /// Unknown is declared last but has value 0, so it is still the default.
    /// </summary>
    public enum PreserveSessionMode
    {
        Always     = 1,
        Never      = 2,
        Unknown    = 0,
    };

    /// <summary>
    /// Unknown (0) is the default; values 1 through 6 are the reported outcomes.
    /// </summary>
    public enum QualityOfServiceMeasurementStatus
    {
        Unknown                             = 0,
        Success                             = 1,
        PartialResults                       = 2,
        HostUnreachable                     = 3,
        MeasurementTimedOut                   = 4,

        SecureConnectionAttemptTimedOut       = 5,
        SecureConnectionAttemptError = 6
    };

    [System.Flags]
    public enum QualityOfServiceMetric
    {
        Invalid               = 0,
        PrivatePayload        = 1,
        LatencyAverage          = 2,
        LatencyMaximum          = 3,
        LatencyMinimum          = 4,
        BandwidthUp          = 5,
        BandwidthUpMaximum         = 6,
        BandwidthUpMinimum         = 7,
        BandwidthDown        = 8,
        BandwidthDownMaximum       = 9,
        BandwidthDownMinimum       = 10,
    };

    /// <summary>
    /// Initiate roles sit in the low byte (0x01 to 0x04) and accept roles in the second byte (0x100
    /// to 0x400), so one value can carry both, for example
    /// InitiateFromOtherDevice|AcceptOnOtherDevice is 0x404; Default is 0.
    /// </summary>
    [System.Flags]
    public enum SecureDeviceAssociationUsage
    {
        Default            = 0,
        InitiateFromMicrosoftConsole = 0x01,
        InitiateFromXboxLiveCompute= 0x02,
        InitiateFromOtherDevice = 0x04,
        AcceptOnMicrosoftConsole   = 0x100,
        AcceptOnXboxLiveCompute = 0x200,
        AcceptOnOtherDevice   = 0x400,
    };

    /// <summary>
    /// Three groups occupy separate bytes: the role in the low byte, send kinds at 0x100 to 0x400,
    /// receive kinds at 0x10000 to 0x40000. For example Initiate|SendGameData|ReceiveGameData is
    /// 0x20201.
    /// </summary>
    [System.Flags]
    public enum SecureDeviceSocketUsage
    {
        Initiate   =1,
        Accept     =2,

        SendChat = 0x100,
        SendGameData   = 0x200,
        SendDebug     = 0x0400,

        ReceiveChat       = 0x00010000,
        ReceiveGameData  = 0x00020000,
        ReceiveDebug   = 0x00040000,
    };

    /// <summary>
    /// Udp is 1 and Tcp is 2, declared in reverse numeric order; there is no 0 member.
    /// </summary>
    public enum SecureIpProtocol
    {
        Tcp = 2,
        Udp     =1,
    };

    /// <summary>
    /// Declared out of order; by number the states run Invalid (0), the two creating states (1, 2),
    /// Ready (3), the two destroying states (4, 5) and Destroyed (6).
    /// </summary>
    public enum SecureTunnelState
    {
        CreatingInbound  = 2,
        CreatingOutbound  = 1,
        Destroyed           = 6,
        DestroyingLocal   = 4,
        DestroyingRemote  = 5,
        Invalid         = 0,
        Ready           = 3,
    };

    public enum SessionJoinability
    {
        InviteOnly              =0,
        JoinableByFriends   = 1,
    };

    /// <summary>
    /// WhenTitleIsInFocus is 0 and therefore the default value.
    /// </summary>
    public enum SuppressGameSessionReadyToastMode
    {
        Always                  = 1,
        WhenTitleIsInFocus   = 0,
    };

    /// <summary>
    /// Later members are derived from the base ones: LOWEST is -2, BELOW_NORMAL is -2+1 = -1,
    /// NORMAL is 0, ABOVE_NORMAL is 2-1 = 1, HIGHEST is 2, and TIME_CRITICAL is 15.
    /// </summary>
    [System.Flags]
    enum ThreadPriorities
    {
        THREAD_BASE_PRIORITY_LOWRT  = 15,   // value that gets a thread to LowRealtime-1
        THREAD_BASE_PRIORITY_MAX    = 2,    // maximum thread base priority boost
        THREAD_BASE_PRIORITY_MIN    = -2,   // minimum thread base priority boost
        THREAD_BASE_PRIORITY_IDLE   = -15,  // value that gets a thread to idle

        THREAD_PRIORITY_LOWEST          = THREAD_BASE_PRIORITY_MIN,
        THREAD_PRIORITY_BELOW_NORMAL    = (THREAD_PRIORITY_LOWEST+1),
        THREAD_PRIORITY_NORMAL          = 0,
        THREAD_PRIORITY_HIGHEST         = THREAD_BASE_PRIORITY_MAX,
        THREAD_PRIORITY_ABOVE_NORMAL    = (THREAD_PRIORITY_HIGHEST-1),
        THREAD_PRIORITY_TIME_CRITICAL   = THREAD_BASE_PRIORITY_LOWRT
                    
    };

    /// <summary>
    /// Same status names as MatchStatus and MatchmakingStatus below but different numbers: Found is
    /// 3 here, 1 in MatchStatus and 4 in MatchmakingStatus.
    /// </summary>
    public enum TicketStatus
    {
        Unknown  = 0,
        Expired  = 1,
        Searching = 2,
        Found     = 3,
        Canceled  = 4,        
    };

    /// <summary>
    /// ProcessorN is 1 shifted left by N-1, so Processor1 is 0x1 and Processor31 is 0x40000000;
    /// XAUDIO2_DEFAULT_PROCESSOR has the same value as Processor5 (0x10).
    /// </summary>
    [System.Flags]
    enum XAudioProcessor
    {
        Processor1                                  = 0x00000001,
        Processor2                                  = 0x00000002,
        Processor3                                  = 0x00000004,
        Processor4                                  = 0x00000008,
        Processor5                                  = 0x00000010,
        Processor6                                  = 0x00000020,
        Processor7                                  = 0x00000040,
        Processor8                                  = 0x00000080,
        Processor9                                  = 0x00000100,
        Processor10                                 = 0x00000200,
        Processor11                                 = 0x00000400,
        Processor12                                 = 0x00000800,
        Processor13                                 = 0x00001000,
        Processor14                                 = 0x00002000,
        Processor15                                 = 0x00004000,
        Processor16                                 = 0x00008000,
        Processor17                                 = 0x00010000,
        Processor18                                 = 0x00020000,
        Processor19                                 = 0x00040000,
        Processor20                                 = 0x00080000,
        Processor21                                 = 0x00100000,
        Processor22                                 = 0x00200000,
        Processor23                                 = 0x00400000,
        Processor24                                = 0x00800000,
        Processor25                                 = 0x01000000, 
        Processor26                                 = 0x02000000,
        Processor27                                 = 0x04000000,
        Processor28                                 = 0x08000000,
        Processor29                                 = 0x10000000,
        Processor30                                 = 0x20000000,
        Processor31                                 = 0x40000000,
        XAUDIO2_DEFAULT_PROCESSOR                   = 0x00000010,
    };

    #endregion

    #region Classes

    #region MultiplayServicesPlugin

    /// <summary>
    /// Static P/Invoke entry points into the native library; each takes the native activity-details
    /// pointer as self. Counts and codes come back as raw unsigned integers, while identifiers come
    /// back as pointers that the caller must convert.
    /// </summary>
    public class MultiplayerActivityDetailsPlugin
    {
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_Closed")]
        public static extern  int    MultiplayerActivityDetails_Closed( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_HandleId")]
        public static extern  System.IntPtr    MultiplayerActivityDetails_HandleId( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_JoinRestriction")]
        public static extern  uint    MultiplayerActivityDetails_JoinRestriction( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_MaxMembersCount")]
        public static extern  uint    MultiplayerActivityDetails_MaxMembersCount( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_MembersCount")]
        public static extern  uint    MultiplayerActivityDetails_MembersCount( System.IntPtr self );

        /// <summary>
        /// Returns a pointer, not a managed string; no marshaling to text happens here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_OwnerXboxUserId")]
        public static extern  System.IntPtr  MultiplayerActivityDetails_OwnerXboxUserId( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_SessionReference")]
        public static extern   System.IntPtr   MultiplayerActivityDetails_SessionReference( System.IntPtr self );


        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_TitleId")]
        public static extern  uint   MultiplayerActivityDetails_TitleId( System.IntPtr self );

        /// <summary>
        /// Returns a raw uint, not a MultiplayerSessionVisibility value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_Visibility")]
        public static extern  uint   MultiplayerActivityDetails_Visibility( System.IntPtr self );

        /// <summary>
        /// Frees the native object behind self; self must not be passed to these functions
        /// afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetails_Dispose")]
        public static extern void MultiplayerActivityDetails_Dispose( System.IntPtr self);
    } ;
    
    /// <summary>
    /// Same pattern for a native matchmaking-server object: getters take its pointer, and the
    /// Dispose entry point frees it.
    /// </summary>
    public class MatchmakingServerPlugin
    {
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MatchmakingServer_Status")]
        public static extern  uint    MatchmakingServer_Status( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MatchmakingServer_StatusDetails")]
        public static extern  System.IntPtr    MatchmakingServer_StatusDetails( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MatchmakingServer_TargetSessionRef")]
        public static extern   System.IntPtr    MatchmakingServer_TargetSessionRef( System.IntPtr self );
        
        /// <summary>
        /// Returned as a signed 64-bit value, wider than the other getters here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MatchmakingServer_TypicalWait")]
        public static extern  long    MatchmakingServer_TypicalWait( System.IntPtr self );

        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="MatchmakingServer_Dispose")]
        public static extern void MatchmakingServer_Dispose( System.IntPtr self);
       
    } ;

#endregion MultiplayServicesPlugin



    /// <summary>
    /// Wraps a native session reference described by three strings. Equality and hashing use those
    /// strings, not the pointer, so wrappers around two different native objects compare equal when
    /// the strings match.
    /// </summary>
    public class ServicesMultiplayerSessionReference : UnityAOT.IWrappedObject, System.IDisposable, System.IEquatable<ServicesMultiplayerSessionReference>
    {
        /// <summary>
        /// The native handle; zero means no native object is attached or it has already been
        /// released.
        /// </summary>
        private System.IntPtr m_Self;
        /// <summary>
        /// The three string fields are the backing stores that MarshalCachedString is handed by
        /// reference for the matching properties.
        /// </summary>
        private string m_ServiceConfigurationId;
        private string m_SessionName;
        private string m_SessionTemplateName;

        /// <summary>
        /// Passes the three strings to native code; a zero pointer yields null rather than an
        /// exception, so callers must check the result.
        /// </summary>
        public static ServicesMultiplayerSessionReference   Create( string sessionName, string serviceConfigId, string sessionTemplateName  )
        {
            System.IntPtr retVal = ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_Create( sessionName, serviceConfigId, sessionTemplateName);
            if(retVal == System.IntPtr.Zero)
            {
                return null;
            }
            return new ServicesMultiplayerSessionReference( retVal );
        }

        /// <summary>
        /// Same null-on-failure rule as Create, here for parsing a URI path.
        /// </summary>
        public static ServicesMultiplayerSessionReference   ParseFromUriPath( string uriPath )
        {
            System.IntPtr retVal = ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_ParseFromUriPath( uriPath );
            if(retVal == System.IntPtr.Zero)
            {
                return null;
            }
            return new ServicesMultiplayerSessionReference( retVal );
        }

        /// <summary>
        /// Hands MarshalCachedString the backing field by reference and a lambda; the native getter
        /// is only called when that lambda is invoked.
        /// </summary>
        public string ServiceConfigurationId
        {
            get { return UnityPlugin.Utils.MarshalCachedString(ref m_ServiceConfigurationId, () => { return ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_ServiceConfigurationId(m_Self); } ); }
        }

        public string SessionName
        {
            get { return UnityPlugin.Utils.MarshalCachedString(ref m_SessionName, () => { return ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_SessionName(m_Self); } ); }
        }

        public string SessionTemplateName
        {
            get { return UnityPlugin.Utils.MarshalCachedString(ref m_SessionTemplateName, () => { return ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_SessionTemplateName(m_Self); } ); }
        }

        /// <summary>
        /// The wrapper takes ownership: Dispose later frees this pointer, so wrapping the same
        /// pointer twice would have both wrappers release it.
        /// </summary>
        public ServicesMultiplayerSessionReference(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Creates a wrapper with no native object; SetNativePtr attaches one later.
        /// </summary>
        public ServicesMultiplayerSessionReference()
        {
            m_Self = System.IntPtr.Zero;
        }

        /// <summary>
        /// Overwrites m_Self without releasing any previous handle and without clearing the cached
        /// strings.
        /// </summary>
        public void SetNativePtr(System.IntPtr self)
        {
            m_Self = self;
        }

        public System.IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// Makes the native object get freed even when Dispose is never called explicitly.
        /// </summary>
        ~ServicesMultiplayerSessionReference()
        {
            Dispose();
        }

        /// <summary>
        /// Zeroing m_Self after the release makes later calls no-ops, so the finalizer does nothing
        /// after an explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                ServicesMultiplayerSessionReferencePlugin.ServicesMultiplayerSessionReference_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads the three string properties (triggering native getters if needed) and builds a
        /// separate native Windows reference from them, whose wrapper has its own lifetime.
        /// </summary>
        public WindowsMultiplayerSessionReference ToWindowsMultiplayerSessionReference()
        {
            System.IntPtr windowsRef = WindowsMultiplayerSessionReferencePlugin.WindowsMultiplayerSessionReference_Create(SessionName, ServiceConfigurationId, SessionTemplateName);
            return new WindowsMultiplayerSessionReference(windowsRef);
        }

        /// <summary>
        /// Gets a native handle that owns the path text plus a pointer to that text, copies the
        /// text into a managed string, then releases the handle; a zero handle yields an empty
        /// string.
        /// </summary>
        public string ToUriPath()
        {
            string uriPath = "";
            System.IntPtr outString;
            System.IntPtr stringHandle = ServicesMultiplayerSessionReference_ExtensionsPlugin.ServicesMultiplayerSessionReference_ToUriPath(m_Self, out outString);
            if (stringHandle == System.IntPtr.Zero)
            {
                return "";
            }
            // A nonzero handle with a zero text pointer still returns "" but the handle is
            // released below.
            if (outString != System.IntPtr.Zero)
            {
                uriPath = System.Runtime.InteropServices.Marshal.PtrToStringUni(outString);
            }
            // Released only after PtrToStringUni has copied the UTF-16 text, so the text is read
            // while the handle is still held.
            ServicesMultiplayerSessionReference_ExtensionsPlugin.ServicesMultiplayerSessionReference_ToUriPath_Dispose(stringHandle);
            return uriPath;
        }

        /// <summary>
        /// Equal references have equal strings and therefore equal hashes, which keeps this
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return SessionName.GetHashCode() | ServiceConfigurationId.GetHashCode() | SessionTemplateName.GetHashCode();
        }

        /// <summary>
        /// Uses string ==, an ordinal, case-sensitive comparison, and reads all three properties on
        /// both sides.
        /// </summary>
        public bool Equals(ServicesMultiplayerSessionReference other)
        {
            if ((object)other == null)
            {
                return false;
            }
            return other.ServiceConfigurationId == ServiceConfigurationId
                && other.SessionName == SessionName
                && other.SessionTemplateName == SessionTemplateName;
        }

        /// <summary>
        /// Any object that is not this wrapper type compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            ServicesMultiplayerSessionReference other = obj as ServicesMultiplayerSessionReference;
            if ((object)other == null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Both null gives true and exactly one null gives false; the (object) casts keep these
        /// null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(ServicesMultiplayerSessionReference a, ServicesMultiplayerSessionReference b)
        {
            if ((object)a == null || (object)b == null)
            {
                return object.Equals(a, b);
            }
            return a.Equals(b);
        }

        /// <summary>
        /// Exact negation of == in every case, including the null cases.
        /// </summary>
        public static bool operator !=(ServicesMultiplayerSessionReference a, ServicesMultiplayerSessionReference b)
        {
            if ((object)a == null || (object)b == null)
            {
                return !object.Equals(a, b);
            }
            return !a.Equals(b);
        }
    }

    // Some extensions to the MultiplayerSessionReferenceServices
    internal class ServicesMultiplayerSessionReference_ExtensionsPlugin
    {
        /// <summary>
        /// Returns a handle that owns the text and writes a pointer to the UTF-16 text into
        /// outString.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_ToUriPath")]
        public static extern System.IntPtr ServicesMultiplayerSessionReference_ToUriPath( System.IntPtr self, out System.IntPtr outString);

        /// <summary>
        /// Releases a handle returned by ServicesMultiplayerSessionReference_ToUriPath.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_ToUriPath_Dispose")]
        public static extern void ServicesMultiplayerSessionReference_ToUriPath_Dispose(System.IntPtr stringhandle);
    }
    // Some extensions to the MultiplayerSessionReferenceServices    end



    public class WriteSessionResult : UnityAOT.IWrappedObject, System.IDisposable
    {
        /// <summary>
        /// Native handle for the write result; zero once disposed.
        /// </summary>
        private System.IntPtr m_Self;
        private string m_Details;
        /// <summary>
        /// Cached wrapper returned by Session after the first successful native lookup.
        /// </summary>
        private MultiplayerSession m_Session;

        public string Details
        {
            get { return UnityPlugin.Utils.MarshalCachedString(ref m_Details, () => { return WriteSessionResultPlugin.WriteSessionResult_Details(m_Self); } ); }
        }

        /// <summary>
        /// Wraps the native session pointer the first time it is nonzero; if native code returns
        /// zero, m_Session stays null and the next read calls native code again.
        /// </summary>
        public MultiplayerSession Session
        {
            get
            {
                if (m_Session == null)
                {
                    System.IntPtr retVal = WriteSessionResultPlugin.WriteSessionResult_Session(m_Self);
                    if (retVal != System.IntPtr.Zero)  m_Session = new MultiplayerSession(retVal);
                }
                return m_Session;
            }
        }

        /// <summary>
        /// Casts the raw native value straight to WriteSessionStatus, without any range check.
        /// </summary>
        public UnityPlugin.WriteSessionStatus Status
        {
            get { return (UnityPlugin.WriteSessionStatus)WriteSessionResultPlugin.WriteSessionResult_Status(m_Self); }
        }

        /// <summary>
        /// Only a native return of exactly 1 counts as success; 0 or any other value gives false.
        /// </summary>
        public bool Succeeded
        {
            get { return (WriteSessionResultPlugin.WriteSessionResult_Succeeded(m_Self) == 1); }
        }

        /// <summary>
        /// Takes ownership of the pointer, which Dispose later frees.
        /// </summary>
        public WriteSessionResult(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public WriteSessionResult()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(System.IntPtr self)
        {
            m_Self = self;
        }

        public System.IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~WriteSessionResult()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the native result once; the zeroed handle makes repeat calls, including the
        /// finalizer's, no-ops.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                WriteSessionResultPlugin.WriteSessionResult_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }

#endregion

#region Enumerations


    /// <summary>
    /// Bandwidth is the OR of the up and down bits (0x1|0x2 = 0x3). Without the Flags attribute,
    /// ToString on 0x5 gives "5" rather than a list of names.
    /// </summary>
    public enum MultiplayMetrics
    {
        Unknown            = 0,
        BandwidthUp        = 0x1,
        BandwidthDown      = 0x2,
        Bandwidth          = 0x3,     // combination of up and down

        Latency            = 0x4,
    } ;


    /// <summary>
    /// Negative values mark the non-success outcomes, and Searching is 0, so a default MatchStatus
    /// reads as Searching, not None.
    /// </summary>
    public enum MatchStatus
    {
        Canceled        = -15,
        Expired         = -16,
        Found           = 1,
        None            = -1,
        Searching       = 0
    } ;


    /// <summary>
    /// Same names as MatchStatus but renumbered from 0 through 5, so the two cannot be converted by
    /// casting the number.
    /// </summary>
    public enum MatchmakingStatus
    {
        Unknown = 0,
        None            = 1,
        Searching       = 2,
        Expired         = 3,
        Found           = 4,
        Canceled        = 5
    } ;

    /// <summary>
    /// Bandwidth is defined from the two members, so HasFlag(Bandwidth) is true only when both the
    /// up and down bits are set, for example on 0x3 or 0x7.
    /// </summary>
    [System.Flags]
    public enum MultiplayerMetrics
    {
        Unknown            = 0 ,
        BandwidthUp        = 0x1,
        BandwidthDown      = 0x2,
                           
        Latency            = 0x4,
        Bandwidth          = BandwidthUp|BandwidthDown,     // combination of up and down

    } ;

#endregion  // Enumerations



    
}


namespace UnityEngine.XboxOne
{

    /// <summary>
    /// An EndPoint that carries a native socket-address pointer. Serialize packs the pointer into a
    /// SocketAddress, and Create(SocketAddress) unpacks it after checking the family, size and
    /// signature.
    /// </summary>
    [System.Serializable]
    public class XboxOneEndPoint : System.Net.EndPoint
    {
        /// <summary>
        /// 14 bytes = 2 family bytes + 4 signature bytes + 8 pointer bytes.
        /// </summary>
        private const int OurPacketSize = 14;
        /// <summary>
        /// Pointer bytes start after the family (bytes 0 to 1) and the signature (bytes 2 to 5),
        /// filling bytes 6 to 13.
        /// </summary>
        private const int SDASocketStorageOffset = 6;
        /// <summary>
        /// The native socket-address pointer itself; the endpoint stores the pointer, and no bytes
        /// behind it are copied.
        /// </summary>
        System.IntPtr SDASocketAddrStorage;
        /// <summary>
        /// Written into bytes 2 to 5 by Serialize and compared byte by byte in Create, so only
        /// addresses in this layout are accepted.
        /// </summary>
        private byte[] OurPacketSignature = { 0x5f, 0x24, 0x13, 0xf6 };

        /// <summary>
        /// Reports InterNetworkV6, while the serialized form carries AddressFamily.Unspecified,
        /// which is what Create(SocketAddress) requires.
        /// </summary>
        public override System.Net.Sockets.AddressFamily AddressFamily
        {
            get { return System.Net.Sockets.AddressFamily.InterNetworkV6; }
        }

        /// <summary>
        /// Rejects null before construction; otherwise identical to the public constructor.
        /// </summary>
        public static XboxOneEndPoint Create(Multiplayer.SecureTunnel securetunnel)
        {
            if (securetunnel == null)
            {
                throw new System.ArgumentNullException("securetunnel");
            }

            return new XboxOneEndPoint(securetunnel);
        }

        /// <summary>
        /// Checks run in order (family, size, signature, then a nonzero pointer), and each failure
        /// throws ArgumentException with its own message.
        /// </summary>
        public override System.Net.EndPoint Create(System.Net.SocketAddress socketAddress)
        {
            if (socketAddress == null)
            {
                throw new System.ArgumentNullException("socketAddress");
            }

            System.Net.Sockets.AddressFamily family = socketAddress.Family;

            if (family != System.Net.Sockets.AddressFamily.Unspecified)
            {
                throw new System.ArgumentException("The specified socket is not an XboxEndPoint (needs to be AddressFamily.Unspecified)");
            }

            if (socketAddress.Size != OurPacketSize)
            {
                throw new System.ArgumentException("The specified socket is not an XboxEndPoint (wrong size!)");
            }

            if (socketAddress[2] != OurPacketSignature[0] ||
                socketAddress[3] != OurPacketSignature[1] ||
                socketAddress[4] != OurPacketSignature[2] ||
                socketAddress[5] != OurPacketSignature[3])
            {
                throw new System.ArgumentException("The specified socket is not an XboxEndPoint (wrong signature!)");
            }

            // Always eight bytes, matching BitConverter.GetBytes(long) in Serialize; BitConverter
            // uses machine byte order on both sides, so the round trip restores the same value.
            byte[] addrBytes = new byte[8];

            for (int j = 0; j < addrBytes.Length; j++)
            {
                addrBytes[j] = socketAddress[SDASocketStorageOffset + j];
            }

            // Use the SDA StorageBytes from the secure device association objects
            var SDASocketAddrStorage = new System.IntPtr(System.BitConverter.ToInt64(addrBytes, 0) );

            // A zero pointer is rejected here as well as in the private constructor, so an
            // endpoint never holds zero after construction.
            if(SDASocketAddrStorage == System.IntPtr.Zero)
            {
                throw new System.ArgumentException("The specified socket does not have a valid SecureTunnel Endpoint");
            }

            return new XboxOneEndPoint(SDASocketAddrStorage);
        }
            
        /// <summary>
        /// For example, a pointer value of 0x1000 on a little-endian machine puts 00 10 00 00 00 00
        /// 00 00 into bytes 6 to 13. Returns null when no pointer is held.
        /// </summary>
        public override System.Net.SocketAddress Serialize()
        {
            System.Net.SocketAddress returnVal;

            if (SDASocketAddrStorage == System.IntPtr.Zero) return null;
            
            // The SocketAddress constructor writes the family into bytes 0 to 1, leaving bytes 2
            // to 13 for this method.
            returnVal = new System.Net.SocketAddress(System.Net.Sockets.AddressFamily.Unspecified, OurPacketSize);
            returnVal[2] = OurPacketSignature[0];
            returnVal[3] = OurPacketSignature[1];
            returnVal[4] = OurPacketSignature[2];
            returnVal[5] = OurPacketSignature[3];
            
            // ToInt64 widens a 32-bit pointer too, so ptrbytes is always 8 long and fills bytes 6
            // to 13 exactly.
            byte[] ptrbytes = System.BitConverter.GetBytes(SDASocketAddrStorage.ToInt64());            

            for (int j = 0; j < ptrbytes.Length; j++)
            {
                returnVal[SDASocketStorageOffset + j] = ptrbytes[j];
            }

            return returnVal;
        }

        /// <summary>
        /// Takes the tunnel's remote socket address pointer and throws if it is zero.
        /// </summary>
        public XboxOneEndPoint(Multiplayer.SecureTunnel securetunnel)
        {
            if (securetunnel == null)
            {
                throw new System.ArgumentNullException("securetunnel");
            }

            var SecureTunnelSocketEndPointAddrStorage = securetunnel.GetRemoteSocketAddressBytes();

            if (SecureTunnelSocketEndPointAddrStorage == System.IntPtr.Zero)
            {
                throw new System.ArgumentException("securetunnel null remote socket");
            }

            SDASocketAddrStorage = SecureTunnelSocketEndPointAddrStorage;
        }
        
        
        
        /// <summary>
        /// Used by Create(SocketAddress) to rebuild an endpoint from a recovered pointer.
        /// </summary>
        private XboxOneEndPoint(System.IntPtr SecureTunnelSocketEndPointAddrStorage)
        {
            if(SecureTunnelSocketEndPointAddrStorage == System.IntPtr.Zero)
            {
                throw new System.ArgumentNullException("SecureTunnelSocketEndPointAddrStorage");
            }

            SDASocketAddrStorage = SecureTunnelSocketEndPointAddrStorage;
        }

        /// <summary>
        /// The Conditional attribute removes call sites unless DEBUG is defined. It reads the first
        /// two bytes at st as a little-endian family, for example 0x17, 0x00 gives 23, which is
        /// InterNetworkV6, and throws for any other family.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void ValidateIntPtr(System.IntPtr st, string ExceptionString)
        {
            byte[] familyBytes = new byte[2];
            
            // st must point to readable unmanaged memory of at least two bytes, or Marshal.Copy
            // faults.
            System.Runtime.InteropServices.Marshal.Copy(st, familyBytes, 0, familyBytes.Length);

            System.Net.Sockets.AddressFamily family =(System.Net.Sockets.AddressFamily)((familyBytes[1]<<8)+familyBytes[0]);
            
            if(family != System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                throw new System.ArgumentException(ExceptionString);
            }
        }

    }

}
