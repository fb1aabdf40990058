/*
 * Answers questions about the phone from Android's Build fields, Settings.Secure, the display
 * metrics and the package manager. The model checks compare Build.Model with fixed strings. The
 * migration check compares the device id saved in the app configuration with this phone's Android
 * id.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Settings = Android.Provider.Settings;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Model, ids and screen of the phone, read from Build, Settings.Secure and the display.
    /// </summary>
    public class DroidDeviceInfoService : IDeviceInfoService
    {
        /// <summary>
        /// An exact, case-sensitive match on the whole model string.
        /// </summary>
        private static bool isModel(string model) => Build.Model == model;

        public bool IsRugGearRG310 => isModel("RG310");

        public bool IsRugGearRG740 => isModel("RG740");

        public bool IsRugGearIS520_1 => isModel("IS520.1");

        public bool IsRugGearIS520_2 => isModel("IS520.2");

        public bool IsRugGearRG730 => isModel("RG730");

        public bool IsRugGearRG725 => isModel("RG725");

        public bool IsISafeIs655 => isModel("IS655.2");

        /// <summary>
        /// A substring test: any model whose name contains "320" anywhere counts.
        /// </summary>
        public bool Is320Device => Build.Model.Contains("320");

        /// <summary>
        /// This only tests whether the package is installed. It completes at once and never checks
        /// whether the services are usable.
        /// </summary>
        public Task<bool> GooglePlayServicesCheck() => Task.FromResult(isInstalled("com.google.android.gms"));

        /// <summary>
        /// This is the Android id from Settings.Secure, which GetMigrationDeviceId compares with
        /// the configured id.
        /// </summary>
        public string GetDeviceId() => Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

        public string GetDeviceManufacturer() => Build.Manufacturer;

        public string GetDeviceName() => Build.Model;

        public bool IsSkypeInstalled() => isInstalled("com.skype.raider");

        public ScreenSize GetScreenResolution()
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            return new ScreenSize { Width = metrics.WidthPixels, Height = metrics.HeightPixels };
        }

        public string GetCurrentConfigDeviceId() => Config.Application.DeviceId;

        /// <summary>
        /// The stored device id when it is not this phone's one (the app was moved), else null.
        /// </summary>
        public string GetMigrationDeviceId()
        {
            var configured = GetCurrentConfigDeviceId();
            // For example, a configured id "a1" on a phone whose id is "b2" returns "a1". An empty
            // configured id, or one equal to this phone's id, returns null.
            return string.IsNullOrEmpty(configured) || configured == GetDeviceId() ? null : configured;
        }

        private static bool isInstalled(string packageName)
        {
            try
            {
                // The package manager throws NameNotFoundException for a package that is not
                // installed, which becomes false.
                Application.Context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.None);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}
