/*
 * Wraps two native matchmaking objects and a list of one of them. Each holds an IntPtr from the
 * "Multiplayer" library and forwards every property read to a static plugin method with that
 * pointer. Strings go through Utils.MarshalCachedString with a per-property field, and session
 * references are wrapped on the first non-zero result and then reused. Numbers and enums are
 * fetched again on each read. MatchmakingServer and MultiplayerActivityDetails dispose their
 * handle from Dispose or the finalizer, then zero it so a second Dispose does nothing.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    public class MatchmakingServer : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private String m_StatusDetails;

        private ServicesMultiplayerSessionReference m_TargetSessionRef;

        public MatchmakingStatus Status
        {
            get
            {
                // The native value is cast straight to MatchmakingStatus, so an unknown number
                // yields an undefined enum value rather than an error.
                return (Multiplayer.MatchmakingStatus)MatchmakingServerPlugin.MatchmakingServer_Status(m_Self);
            }
        }
        public String StatusDetails
        {
            get
            {
                return Utils.MarshalCachedString(ref m_StatusDetails, () =>
                {
                    return MatchmakingServerPlugin.MatchmakingServer_StatusDetails(m_Self);
                });
            }
        }
        public ServicesMultiplayerSessionReference TargetSessionRef
        {
            get
            {
                // The native call runs only while the field is null. A zero pointer leaves the
                // field null, so this read returns null and the next read asks the native side
                // again. Once a wrapper is stored, it is returned for the life of this object.
                if (m_TargetSessionRef == null)
                {
                    var result = MatchmakingServerPlugin.MatchmakingServer_TargetSessionRef(m_Self);
                    if (result != IntPtr.Zero)
                    {
                        m_TargetSessionRef = new ServicesMultiplayerSessionReference(result);
                    }
                }
                return m_TargetSessionRef;
            }
        }
        public long TypicalWait
        {
            get
            {
                // Not cached, so each read can reflect a new native value.
                return MatchmakingServerPlugin.MatchmakingServer_TypicalWait(m_Self);
            }
        }
        public MatchmakingServer(IntPtr self)
        {
            SetNativePtr(self);
        }
        public MatchmakingServer()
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
        /// Lets collection dispose the native handle when Dispose was never called.
        /// </summary>
        ~MatchmakingServer()
        {
            Dispose();
        }
        public void Dispose()
        {
            // The zero check plus reset mean that after the first Dispose, the finalizer's later
            // call skips the native dispose.
            if (m_Self != IntPtr.Zero)
            {
                MatchmakingServerPlugin.MatchmakingServer_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }

    public class MultiplayerActivityDetails : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private String m_HandleId;

        private String m_OwnerXboxUserId;

        private ServicesMultiplayerSessionReference m_SessionReference;

        public bool Closed
        {
            get
            {
                // Only a native result of exactly 1 maps to true; 0, 2 or any other value reads as
                // false.
                return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_Closed(m_Self) == 1;
            }
        }
        public String HandleId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_HandleId, () =>
                {
                    return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_HandleId(m_Self);
                });
            }
        }
        public MultiplayerSessionJoinRestriction JoinRestriction
        {
            get
            {
                return (Multiplayer.MultiplayerSessionJoinRestriction)MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_JoinRestriction(m_Self);
            }
        }
        public uint MaxMembersCount
        {
            get
            {
                return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_MaxMembersCount(m_Self);
            }
        }
        public uint MembersCount
        {
            get
            {
                return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_MembersCount(m_Self);
            }
        }
        public String OwnerXboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_OwnerXboxUserId, () =>
                {
                    return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_OwnerXboxUserId(m_Self);
                });
            }
        }
        public ServicesMultiplayerSessionReference SessionReference
        {
            get
            {
                // Same lazy wrap as MatchmakingServer.TargetSessionRef: a zero result is not
                // stored and is fetched again on the next read.
                if (m_SessionReference == null)
                {
                    IntPtr result = MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_SessionReference(m_Self);
                    if (result != IntPtr.Zero)
                    {
                        m_SessionReference = new ServicesMultiplayerSessionReference(result);
                    }
                }
                return m_SessionReference;
            }
        }
        public uint TitleId
        {
            get
            {
                return MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_TitleId(m_Self);
            }
        }
        public MultiplayerSessionVisibility Visibility
        {
            get
            {
                return (MultiplayerSessionVisibility)MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_Visibility(m_Self);
            }
        }
        public MultiplayerActivityDetails(IntPtr self)
        {
            SetNativePtr(self);
        }
        public MultiplayerActivityDetails()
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
        ~MultiplayerActivityDetails()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerActivityDetailsPlugin.MultiplayerActivityDetails_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }

    public class MultiplayerActivityDetailsList : UnityAOT.WrappedCachedList<MultiplayerActivityDetails>
    {
        public MultiplayerActivityDetailsList(System.IntPtr self) : base(self)
        {
        }
        public MultiplayerActivityDetailsList() : base()
        {
        }
        /// <summary>
        /// Each call wraps the element pointer in a new MultiplayerActivityDetails, whose own
        /// finalizer disposes that pointer apart from this list; the index is cast to UInt32 for
        /// the native call.
        /// </summary>
        protected override MultiplayerActivityDetails CreateIthElement(System.Int32 i)
        {
            System.IntPtr result = MultiplayerActivityDetailsListPlugin.MultiplayerActivityDetailsList_GetAt(m_Self, (System.UInt32)i);
            return new MultiplayerActivityDetails(result);
        }
        protected override void SetupLength()
        {
            // m_Self here is the list handle inherited from WrappedCachedList, not an element
            // handle.
            this.Length = MultiplayerActivityDetailsListPlugin.MultiplayerActivityDetailsList_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            // Disposes only the native list handle; element wrappers already handed out dispose
            // their own handles through their own Dispose.
            MultiplayerActivityDetailsListPlugin.MultiplayerActivityDetailsList_Dispose(m_Self);
        }
    }
}
