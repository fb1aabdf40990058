using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Helpers
{
    /// <summary>
    /// Whether an alarm is raised, read from the state machine.
    /// </summary>
    public static class EventHelper
    {
        public static bool IsEmergencyFired => StateMachine.StateHolder.CurrentEmergencyState == EmergencyState.Alarm;

        public static bool IsLifecheckFired => StateMachine.StateHolder.CurrentLifecheckState == LifecheckState.Alarm;

        public static bool IsMandownFired => StateMachine.StateHolder.CurrentMandownState == MandownState.Alarm;

        /// <summary>
        /// True while any of the emergency, lifecheck or man-down alarms is raised.
        /// </summary>
        public static bool IsFired => IsEmergencyFired || IsLifecheckFired || IsMandownFired;
    }
}
