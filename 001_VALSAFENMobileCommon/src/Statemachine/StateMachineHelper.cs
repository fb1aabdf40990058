/*
 * Shorthand flags read from the state machine's current state on each access, with nothing cached.
 * Master configuration mode counts only while restricted mode is also on.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    public class StateMachineHelper
    {
        public static bool IsDemoMode => StateMachine.StateHolder.CurrentDemoModeState == DemoMode.On;
        public static bool IsLimitedMode => StateMachine.StateHolder.CurrentLimitedModeState == LimitedMode.On;
        public static bool IsRestrictedMode => StateMachine.StateHolder.CurrentRestrictedModeState == RestrictedMode.On;
        public static bool IsMasterConfigMode => StateMachine.StateHolder.CurrentConfigurationModeState == ConfigurationMode.Master && IsRestrictedMode;
        public static bool IsCharging => StateMachine.StateHolder.CurrentChargingState == ChargingState.On;
    }
}
