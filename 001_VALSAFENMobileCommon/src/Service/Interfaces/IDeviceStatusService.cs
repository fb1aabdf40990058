/*
 * Exposes the current signal strength as an int.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IDeviceStatusService
    {
        int SignalStrength { get; }
    }
}
