/*
 * Reports the battery level as a byte and the charging state, alongside a CheckBatteryState call.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IBatteryService
    {
        void CheckBatteryState();
        byte BatteryLevel { get; }
        bool IsCharging { get; }
    }
}
