/*
 * MatchTicketDetailsResponse wraps a native match-ticket details object. Create returns null when
 * native creation yields a zero handle. The two enum properties cast the unsigned native values on
 * every read. The attributes string is cached through Utils.MarshalCachedString. The two session
 * references are wrapped on first access and kept, or left null while native code returns zero.
 * Dispose releases only this handle, once, and the finalizer calls Dispose.
 */
using System;
using UnityPlugin;
using UnityAOT;

namespace Multiplayer
{
    public class MatchTicketDetailsResponse : UnityAOT.IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self;
        private Multiplayer.ServicesMultiplayerSessionReference m_TargetSession;
        private System.String m_TicketAttributes;
        private Multiplayer.ServicesMultiplayerSessionReference m_TicketSession;

        public static MatchTicketDetailsResponse Create()
        {
            IntPtr self = MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_Create();
            if (self == System.IntPtr.Zero) { return null; }
            return new MatchTicketDetailsResponse(self);
        }

        public System.Int64 EstimatedWaitTime
        {
            get
            {
                return MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_EstimatedWaitTime(m_Self);
            }
        }

        public Multiplayer.TicketStatus MatchStatus
        {
            get
            {
                // The native UInt32 is cast straight to TicketStatus with no range check. A value
                // that no enum member defines still comes through as that number.
                return (Multiplayer.TicketStatus) MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_MatchStatus(m_Self);
            }
        }

        public Multiplayer.PreserveSessionMode PreserveSession
        {
            get
            {
                // This is the same unchecked cast as MatchStatus. The native value is read again
                // on every access.
                return (Multiplayer.PreserveSessionMode) MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_PreserveSession(m_Self);
            }
        }

        public Multiplayer.ServicesMultiplayerSessionReference TargetSession
        {
            get
            {
                if (m_TargetSession == null)
                {
                    // A zero pointer leaves m_TargetSession null, so a later read tries native
                    // code again.
                    IntPtr ptr = MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_TargetSession(m_Self);
                    if (ptr != System.IntPtr.Zero)
                    {
                        m_TargetSession = new Multiplayer.ServicesMultiplayerSessionReference(ptr);
                    }
                }
                return m_TargetSession;
            }
        }

        public System.String TicketAttributes
        {
            get
            {
                // The attribute text is converted once into m_TicketAttributes by the helper,
                // using the lambda's native pointer.
                return Utils.MarshalCachedString(ref m_TicketAttributes, () =>
                    {
                        return MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_TicketAttributes(m_Self);
                    });
            }
        }

        public Multiplayer.ServicesMultiplayerSessionReference TicketSession
        {
            get
            {
                if (m_TicketSession == null)
                {
                    // This follows the same lazy pattern as TargetSession, from a separate native
                    // getter.
                    IntPtr ptr = MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_TicketSession(m_Self);
                    if (ptr != System.IntPtr.Zero)
                    {
                        m_TicketSession = new Multiplayer.ServicesMultiplayerSessionReference(ptr);
                    }
                }
                return m_TicketSession;
            }
        }

        public MatchTicketDetailsResponse(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public MatchTicketDetailsResponse()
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

        ~MatchTicketDetailsResponse()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                // Cached session wrappers are not released here. Only this object's handle is
                // released, and then zeroed so a second call does nothing.
                MatchTicketDetailsResponsePlugin.MatchTicketDetailsResponse_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
