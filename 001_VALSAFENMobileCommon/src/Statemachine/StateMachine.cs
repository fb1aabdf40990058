using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// The application's one state machine: Manager changes the states and calls the listeners,
    /// StateHolder reads them.
    /// </summary>
    public static class StateMachine
    {
        private static readonly ApplicationStateManager _manager = new ApplicationStateManager();

        public static IApplicationStateManager Manager => _manager;

        public static IApplicationStateHolder StateHolder => _manager.Holder;
    }
}
