/*
 * Extends the BleScanMode updater with flags for button, beacon and Drager scanning and with calls
 * to enable or disable a mode; a DisableScanMode call with no argument uses BleScanMode.All.
 */
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IBleScanManager : IStateUpdater<BleScanMode>
    {
        bool IsButtonScanEnabled { get; }

        bool IsBeaconScanEnabled { get; }

        bool IsDragerScanEnabled { get; }

        void EnableScanMode(BleScanMode mode);

        void DisableScanMode(BleScanMode mode = BleScanMode.All);
    }
}
