using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Helpers
{
    /// <summary>
    /// The package mode, read from the state machine.
    /// </summary>
    public static class PackageModeHelper
    {
        /// <summary>
        /// True in the package that reports to the server (status heartbeat).
        /// </summary>
        public static bool IsConnected()
        {
            return StateMachine.StateHolder.CurrentPackageMode == PackageMode.Connected;
        }
    }
}
