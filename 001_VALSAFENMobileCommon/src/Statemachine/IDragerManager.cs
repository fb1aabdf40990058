/*
 * Declares control of a Drager device: asynchronous Start and Stop per DragerDevice that report a
 * bool, connecting by a mac string, forgetting the current device, and reading its info and
 * whether an alarm is detected.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    public interface IDragerManager
    {
        Task<bool> Start(DragerDevice device);

        Task<bool> Stop(DragerDevice device);

        void ConnectCurrentDevice(string mac);

        void ForgetCurrentDevice();

        DragerDevice CurrentDeviceInfo { get; }

        bool IsAlarmDetected { get; }
    }
}
