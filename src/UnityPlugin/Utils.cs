using System;
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    /// <summary>
    /// Copies values out of native memory for the wrappers.
    /// </summary>
    public static class Utils
    {
        public static string FormatException(Exception e)
        {
            return e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace;
        }

        /// <summary>
        /// Copies the native UTF-16 string once; a null result is asked for again on the next read.
        /// </summary>
        public static string MarshalCachedString(ref string cache, Func<IntPtr> getString)
        {
            if (cache == null)
            {
                cache = MarshalString(getString);
            }
            return cache;
        }

        /// <summary>
        /// Reads a FILETIME (100 ns ticks since 1601, UTC) once and keeps it.
        /// </summary>
        public static DateTime MarshalCachedDateTime(ref DateTime cache, Func<ulong> getFileTime)
        {
            if (cache == default(DateTime))
            {
                cache = DateTime.FromFileTimeUtc((long)getFileTime());
            }
            return cache;
        }

        public static string MarshalString(Func<IntPtr> getString)
        {
            return Marshal.PtrToStringUni(getString());
        }
    }

    public enum WriteSessionStatus
    {
        Unknown = 0,
        AccessDenied = 1,
        Created = 2,
        Conflict = 3,
        HandleNotFound = 4,
        OutOfSync = 5,
        SessionDeleted = 6,
        Updated = 7
    }

    [Flags]
    public enum MultiplayerSessionChangeTypes : uint
    {
        None = 0,
        Everything = 0x1,
        HostDeviceTokenChange = 0x2,
        InitializationStateChange = 0x4,
        MatchmakingStatusChange = 0x8,
        MemberListChange = 0x10,
        MemberStatusChange = 0x20,
        SessionJoinabilityChange = 0x40,
        CustomPropertyChange = 0x80,
        MemberCustomPropertyChange = 0x100
    }

    public enum SocialGroupType
    {
        None = 0,
        People = 1,
        Favorites = 2
    }
}
