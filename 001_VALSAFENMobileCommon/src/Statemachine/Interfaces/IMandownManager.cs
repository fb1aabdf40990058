/*
 * Declares mandown control: asynchronous restore, run and cancel that report a bool, synchronous
 * pre-alarm start and stop, a settings check with a showDialog flag, and a settable flag for an
 * open timeout dialog.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IMandownManager
    {
        Task<bool> RestoreMandown();

        Task<bool> RunMandown();

        void RunPreAlarm();

        void StopPreAlarm();

        Task<bool> CancelEvent();

        bool CheckMandownSettingAfterReworkingRestPositionLogic(bool showDialog);

        bool IsTimeoutDialogOpened { get; set; }
    }
}
