/*
 * These wrappers expose a native players-changed event as managed objects. The event args give a
 * flat list of available players, a list of those players grouped by device, and the game session.
 * Each is built on first access and kept in a field. Each list type subclasses WrappedCachedList
 * and supplies the count, the element at an index and the release call through native entry
 * points. Each element found by index is wrapped in a new GamePlayer or GamePlayerDeviceGroup.
 * Dispose on any wrapper releases only its own native handle. The lists and session it has cached
 * are not disposed by it.
 */
using System;
using UnityAOT;

namespace Multiplayer
{
    public class GamePlayerDeviceGroup : UnityAOT.IWrappedObject, System.IDisposable 
    {
        private System.IntPtr m_Self;
        private Multiplayer.GamePlayerList m_Players;

        public Multiplayer.GamePlayerList Players
        {
            get
            {
                // The list wrapper is built once and then reused. The pointer from native code is
                // not checked for zero before the list is built.
                if (m_Players == null)
                {
                    m_Players = new Multiplayer.GamePlayerList(GamePlayerDeviceGroupPlugin.GamePlayerDeviceGroup_Players(m_Self));
                }
                return m_Players;
            }
        }

        public GamePlayerDeviceGroup(System.IntPtr self)
        {
            // The group takes ownership of the handle, and Dispose passes it to
            // GamePlayerDeviceGroup_Dispose.
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GamePlayerDeviceGroup()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~GamePlayerDeviceGroup()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                GamePlayerDeviceGroupPlugin.GamePlayerDeviceGroup_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }

    public class GamePlayerDeviceGroupList : WrappedCachedList<GamePlayerDeviceGroup>
    {
        public GamePlayerDeviceGroupList(IntPtr self) : base(self)
        {
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GamePlayerDeviceGroupList()
        {
        }

        protected override GamePlayerDeviceGroup CreateIthElement(Int32 i)
        {
            // A new GamePlayerDeviceGroup wrapper is made from the native pointer for index i. The
            // index is cast to uint, so a negative i wraps around to a large value.
            return new GamePlayerDeviceGroup(GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // This releases the grouped-by-device list handle. Groups already returned keep their
            // own handles.
            GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Dispose(m_Self);
        }
    }

    public class GamePlayerList : WrappedCachedList<GamePlayer>
    {
        public GamePlayerList(IntPtr self) : base(self)
        {
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GamePlayerList()
        {
        }

        protected override GamePlayer CreateIthElement(Int32 i)
        {
            // A new GamePlayer wrapper is made for the pointer at index i. That GamePlayer owns
            // the pointer and disposes it on its own.
            return new GamePlayer(GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayers_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayers_Dispose(m_Self);
        }
    }

    public class GamePlayersChangedEventArgs : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        /// <summary>
        /// Each of these three fields stays null until its property is first read.
        /// </summary>
        private Multiplayer.GamePlayerList m_AvailablePlayers;
        private Multiplayer.GamePlayerDeviceGroupList m_AvailablePlayersGroupedByDevice;
        private Multiplayer.WindowsMultiplayerSessionReference m_GameSession;

        public Multiplayer.GamePlayerList AvailablePlayers
        {
            get
            {
                // Unlike GameSession below, the list is built even if the native pointer is zero.
                if (m_AvailablePlayers == null)
                {
                    m_AvailablePlayers = new Multiplayer.GamePlayerList(GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayers(m_Self));
                }
                return m_AvailablePlayers;
            }
        }

        public Multiplayer.GamePlayerDeviceGroupList AvailablePlayersGroupedByDevice
        {
            get
            {
                if (m_AvailablePlayersGroupedByDevice == null)
                {
                    m_AvailablePlayersGroupedByDevice = new Multiplayer.GamePlayerDeviceGroupList(GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice(m_Self));
                }
                return m_AvailablePlayersGroupedByDevice;
            }
        }

        public Multiplayer.WindowsMultiplayerSessionReference GameSession
        {
            get
            {
                // If the native side returns zero, m_GameSession stays null. The property returns
                // null, and the next read asks native code again.
                if (m_GameSession == null)
                {
                    IntPtr ptr = GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_GameSession(m_Self);
                    if (ptr != System.IntPtr.Zero)
                    {
                        m_GameSession = new Multiplayer.WindowsMultiplayerSessionReference(ptr);
                    }
                }
                return m_GameSession;
            }
        }

        public GamePlayersChangedEventArgs(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public GamePlayersChangedEventArgs()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~GamePlayersChangedEventArgs()
        {
            // This releases the event's native handle through Dispose if the object is collected
            // without having been disposed.
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                // Only the event's own handle is released here. Cached lists and the session
                // wrapper are not disposed by this call.
                GamePlayersChangedEventArgsPlugin.GamePlayersChangedEventArgs_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
