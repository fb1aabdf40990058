using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Helpers
{
    /// <summary>
    /// The application mode, read from the state machine.
    /// </summary>
    public static class ApplicationModeHelper
    {
        public static bool IsActive => StateMachine.StateHolder.CurrentApplicationMode == ApplicationMode.Active;

        /// <summary>
        /// Text of the ongoing notification when no alarm or countdown runs: the current mode.
        /// </summary>
        public static string NotificationHint => string.Format(Resources.ApplicationModeText, IsActive ? Resources.Active : Resources.Inactive);
    }
}
