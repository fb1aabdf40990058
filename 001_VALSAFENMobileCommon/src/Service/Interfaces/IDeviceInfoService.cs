/*
 * Answers questions about the device: flags for specific phone models, a Google Play services
 * check, the device id, maker and name, whether Skype is installed, the screen resolution, and the
 * current-config and migration device ids.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IDeviceInfoService
    {
        bool IsRugGearRG310 { get; }
        bool IsRugGearRG740 { get; }
        bool IsRugGearIS520_1 { get; }
        bool IsRugGearIS520_2 { get; }
        bool IsRugGearRG730 { get; }
        bool IsRugGearRG725 { get;  }
        bool IsISafeIs655 { get; }
        bool Is320Device { get; }
        Task<bool> GooglePlayServicesCheck();
        string GetDeviceId();
        string GetDeviceManufacturer();
        string GetDeviceName();
        bool IsSkypeInstalled();
        ScreenSize GetScreenResolution();
        string GetCurrentConfigDeviceId();
        string GetMigrationDeviceId();
    }
}
