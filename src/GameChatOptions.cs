/*
 * Holds the chat configuration that is passed by reference to GameChatManager_InitializeGameChat.
 * It is laid out sequentially so native code reads the fields in declaration order. Each boolean
 * property reads or writes one bit of Flags through Is and Set, and SetDefaults fills every field
 * with a starting configuration.
 */
using System;
using System.Runtime.InteropServices;


namespace Multiplayer
{
    /// <summary>
    /// Configuration for the game chat session.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct GameChatOptions
    {
        /// <summary>
        /// Marshalled as a pointer to a UTF-16 string; a null string is passed as a null pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string ConnectionTemplateName;
        public int OptionalPortSpecification;
        public int MaxConnections;
        public ChatSessionPeriod ChatSessionPeriodOption;
        public int AudioThreadPeriodInMilliseconds;
        public int AudioThreadAffinityMask;
        public int AudioThreadPriority;
        public int AudioEncodingQuality;
        public int DiagnosticsTraceLevel;
        public int JitterBufferLowestNeededPacketCount;
        public int JitterBufferMaxPackets;
        public int JitterBufferPacketsBeforeRelaxingNeeded;
        public GameChatFlags Flags;

        public bool UseKinectAsCaptureSource
        {
            get { return Is(GameChatFlags.kUseKinectAsCaptureSource); }
            set { Set(GameChatFlags.kUseKinectAsCaptureSource, value); }
        }
        public bool PreEncodeCallbackEnabled
        {
            get { return Is(GameChatFlags.kPreEncodeCallbackEnabled); }
            set { Set(GameChatFlags.kPreEncodeCallbackEnabled, value); }
        }
        public bool PostDecodeCallbackEnabled
        {
            get { return Is(GameChatFlags.kPostDecodeCallbackEnabled); }
            set { Set(GameChatFlags.kPostDecodeCallbackEnabled, value); }
        }
        public bool CombineCaptureBuffersIntoSinglePacket
        {
            get { return Is(GameChatFlags.kCombineCaptureBuffersIntoSinglePacket); }
            set { Set(GameChatFlags.kCombineCaptureBuffersIntoSinglePacket, value); }
        }
        public bool PerformanceCountersEnabled
        {
            get { return Is(GameChatFlags.kPerformanceCountersEnabled); }
            set { Set(GameChatFlags.kPerformanceCountersEnabled, value); }
        }
        public bool DebugMessagesTurnedOn
        {
            get { return Is(GameChatFlags.kDebugMessagesTurnedOn); }
            set { Set(GameChatFlags.kDebugMessagesTurnedOn, value); }
        }
        public bool AutoMuteBadReputationUsers
        {
            get { return Is(GameChatFlags.kAutoMuteBadReputationUsers); }
            set { Set(GameChatFlags.kAutoMuteBadReputationUsers, value); }
        }

        /// <summary>
        /// Returns true if any bit of flag is set. So Is(A | B) is true when only A is set, and Is
        /// with no bits is always false.
        /// </summary>
        public bool Is(GameChatFlags flag)
        {
            return (Flags & flag) != 0;
        }
        /// <summary>
        /// Add and Sub change this struct in place. On a copy, such as one returned from a method
        /// or property, the change is lost.
        /// </summary>
        public GameChatFlags Add(GameChatFlags flag)
        {
            Flags |= flag;
            return Flags;
        }
        public GameChatFlags Sub(GameChatFlags flag)
        {
            // Clears only the given bits: with Flags = A | B, Sub(A) leaves B.
            Flags &= ~flag;
            return Flags;
        }
        public GameChatFlags Set(GameChatFlags flag, bool state)
        {
            return state ? Add(flag) : Sub(flag);
        }

        /// <summary>
        /// A new GameChatOptions has every field zero or null, so call this first when you want
        /// these values, then override individual fields.
        /// </summary>
        public void SetDefaults()
        {
            ConnectionTemplateName = null;
            OptionalPortSpecification = 0;
            MaxConnections = 255;
            ChatSessionPeriodOption = ChatSessionPeriod.ChatPeriodOf40Milliseconds;
            // Set to 40 alongside ChatPeriodOf40Milliseconds above; changing one without the other
            // leaves the two periods different.
            AudioThreadPeriodInMilliseconds = 40;
            AudioThreadAffinityMask = (int)XAudioProcessor.XAUDIO2_DEFAULT_PROCESSOR;
            AudioThreadPriority = (int)ThreadPriorities.THREAD_PRIORITY_TIME_CRITICAL;
            AudioEncodingQuality = (int)EncodingQuality.Normal;
            DiagnosticsTraceLevel = (int)GameChatDiagnosticsTraceLevel.Off;
            JitterBufferLowestNeededPacketCount = 0;
            JitterBufferMaxPackets = 20;
            JitterBufferPacketsBeforeRelaxingNeeded = 5;
            // Turns on three flags. PreEncodeCallbackEnabled, PostDecodeCallbackEnabled,
            // PerformanceCountersEnabled and DebugMessagesTurnedOn start cleared.
            Flags = GameChatFlags.kUseKinectAsCaptureSource | GameChatFlags.kCombineCaptureBuffersIntoSinglePacket | GameChatFlags.kAutoMuteBadReputationUsers;
        }
    };
}
