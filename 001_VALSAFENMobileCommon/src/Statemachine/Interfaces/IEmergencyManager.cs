/*
 * Declares asynchronous emergency control: restoring or running yields the resulting
 * EmergencyState, and cancelling reports a bool.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IEmergencyManager
    {
        Task<EmergencyState> RestoreEmergency();

        Task<EmergencyState> RunEmergency();

        Task<bool> CancelEvent();
    }
}
