/*
 * Adapts a native list of session-state entries to WrappedCachedList. The length, each entry and
 * the release of the list come from the states-list native entry points.
 */
using System;

using UnityAOT;
namespace Multiplayer
{
    public class MultiplayerSessionStatesList : WrappedCachedList<MultiplayerSessionStates>
    {
        public MultiplayerSessionStatesList(IntPtr self)
            : base(self)
        {
        }

        public MultiplayerSessionStatesList()
            : base()
        {
        }

        protected override MultiplayerSessionStates CreateIthElement(int i)
        {
            // Each index is cast to uint, and the returned pointer becomes a new
            // MultiplayerSessionStates whose Dispose releases it.
            return new MultiplayerSessionStates(MultiplayerSessionStatesListPlugin.MultiplayerSessionStatesList_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = MultiplayerSessionStatesListPlugin.MultiplayerSessionStatesList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            MultiplayerSessionStatesListPlugin.MultiplayerSessionStatesList_Dispose(m_Self);
        }
    }
}
