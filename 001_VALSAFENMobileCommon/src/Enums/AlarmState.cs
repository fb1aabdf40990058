/*
 * Lists the states an alarm can pass through, from receipt and acceptance to closing, warnings,
 * tracking and protocol steps.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum AlarmState
    {
        /// <summary>
        /// Unknown is pinned to -1, so Received is zero and is the default value.
        /// </summary>
        Unknown = -1,
        Received,
        Open,
        Accepted,
        Overtaken,
        Scalated,
        Closed,
        Check,
        Repeated,
        Delayed,
        Canceled,
        Pending,
        Warning,
        WarningReceived,
        Information,
        InformationReceived,
        RescueplanViewed,
        ProtocolWritten,
        DeviceState,
        DeviceStateReceived,
        DelayedProtocolWritten,
        MessageSent,
        TrackingStarted,
        TrackingStopped,
        FwdZentalorFrenchOK,
        FwdZentalorFrenchFailed,
        Raised,
        Resolved,
        /// <summary>
        /// LastStateInList is the last member and has the value 27, which equals the 27 members
        /// from Received (0) to Resolved (26).
        /// </summary>
        LastStateInList
    }
}
