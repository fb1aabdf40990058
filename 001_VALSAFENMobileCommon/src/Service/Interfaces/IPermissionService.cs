/*
 * Tracks and requests app permissions: calling, external storage, write settings, location,
 * overlay, phone state and Bluetooth. It can also set, read and open the battery optimization
 * setting. Granted flags are read through properties, checks can be awaited, and results are fed
 * back through the Set methods.
 */
using System;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IPermissionService
    {
        bool IsCallingPermissionGranted { get; }
        bool IsExternalStoragePermissionGranted { get; }
        bool IsWriteSettingsPermissionGranted { get; }
        /// <summary>
        /// The only flag here with a setter; SetLocationPermissionGranted also records location
        /// results.
        /// </summary>
        bool IsLocationPermissionGranted { get; set; }
        bool IsOverlayPermissionGranted { get; }

        void SetPhoneStatePermissionGranted(bool isGranted);
        void SetExternalStoragePermissionGranted(bool isGranted);
        Task CheckLocationPermissionGranted();
        /// <summary>
        /// Takes foreground and background flags along with the granted result.
        /// </summary>
        void SetLocationPermissionGranted(bool foreground, bool background, bool isGranted);
        void GetLocationPermission();

        Task CheckExternalStoragePermissions();

        Task CheckCallPermission();
        void SetCallPermissionGranted(bool isGranted);

        Task CheckPhoneStatePermission();

        /// <summary>
        /// Takes any number of permission names and returns a single bool.
        /// </summary>
        bool CheckPermissions(params string[] permissions);

        /// <summary>
        /// Takes callbacks for the granted and the denied outcomes and also returns a bool.
        /// </summary>
        bool CheckOverlayPermission(Action grantedAction, Action deniedAction);

        bool IsBluetoothAppPermissionSet();

        Task GetBluetoothPermission();

        /// <summary>
        /// Asks for the Bluetooth scan permission when it is not granted.
        /// </summary>
        Task CheckBluetoothScanPermission();

        void SetIgnoreBatteryOptimization();

        bool GetIgnoreBatteryOptimization();

        void OpenBatteryOptimizationSettings();
    }
}
