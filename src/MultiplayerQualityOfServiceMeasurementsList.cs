/*
 * Presents a native list of quality-of-service measurements through WrappedCachedList by
 * overriding its length, element and dispose hooks. Each hook goes to the session-member plugin's
 * MemberMeasurements functions with the list's handle m_Self.
 */
namespace Multiplayer
{
    // @interface MultiplayerQualityOfServiceMeasurementsList : NSObject
    
    public class MultiplayerQualityOfServiceMeasurementsList : UnityAOT.WrappedCachedList<MultiplayerQualityOfServiceMeasurements>
    {
        public MultiplayerQualityOfServiceMeasurementsList(System.IntPtr self)
            : base(self)
        { }

        public MultiplayerQualityOfServiceMeasurementsList()
            : base()
        { }

        protected override MultiplayerQualityOfServiceMeasurements CreateIthElement(int i)
        {
            // The index is cast to uint for the native call, and each call wraps the returned
            // pointer in a new measurements object that owns it.
            return new MultiplayerQualityOfServiceMeasurements(MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberMeasurements_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberMeasurements_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the native list itself through the session-member plugin rather than a
            // list-specific plugin.
            MultiplayerSessionMemberPlugin.MultiplayerSessionMember_MemberMeasurements_Dispose(m_Self);
        }
    }
}
