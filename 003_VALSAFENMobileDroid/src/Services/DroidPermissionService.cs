/*
 * Checks and requests Android runtime permissions and opens the system screens for overlay and
 * battery optimization. Each request gets a fresh request code and is stored, together with its
 * TaskCompletionSource, in a static table. The activity must forward its result to
 * OnRequestPermissionsResult, which removes the entry and completes the task. The task is true
 * only if every permission was granted. The Set methods record answers in flags. The properties
 * combine a recorded true with a live system check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Settings = Android.Provider.Settings;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Runtime permissions: checks through ContextCompat, asks through ActivityCompat; the
    /// activity hands the user's answer to OnRequestPermissionsResult.
    /// </summary>
    public class DroidPermissionService : IPermissionService
    {
        /// <summary>
        /// Static so that the static result callback can find the waiting task. All access is
        /// locked on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<int, TaskCompletionSource<bool>> _requests = new Dictionary<int, TaskCompletionSource<bool>>();
        /// <summary>
        /// Starts at 100 and only grows, so overlapping requests keep distinct codes and their
        /// answers are not mixed up.
        /// </summary>
        private static int _nextRequestCode = 100;
        private bool _isCallingPermissionGranted;
        private bool _isExternalStoragePermissionGranted;
        private bool _isPhoneStatePermissionGranted;
        private bool _isLocationPermissionGranted;

        private static Context context => Application.Context;

        private static PowerManager powerManager => (PowerManager)context.GetSystemService(Context.PowerService);

        /// <summary>
        /// A recorded true wins. Otherwise the live check decides, so a recorded false does not
        /// hide a grant made later in the system settings.
        /// </summary>
        public bool IsCallingPermissionGranted => _isCallingPermissionGranted || CheckPermissions(Manifest.Permission.CallPhone);

        public bool IsExternalStoragePermissionGranted => _isExternalStoragePermissionGranted || CheckPermissions(Manifest.Permission.WriteExternalStorage);

        public bool IsWriteSettingsPermissionGranted => Settings.System.CanWrite(context);

        /// <summary>
        /// Granted when the answer recorded says so, or the phone has it granted (from an earlier run).
        /// </summary>
        public bool IsLocationPermissionGranted
        {
            get => _isLocationPermissionGranted || CheckPermissions(Manifest.Permission.AccessFineLocation);
            set => _isLocationPermissionGranted = value;
        }

        public bool IsOverlayPermissionGranted => Settings.CanDrawOverlays(context);

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            TaskCompletionSource<bool> request;
            lock (_requests)
            {
                // An unknown code, or a second delivery for a code already answered, is ignored.
                if (!_requests.Remove(requestCode, out request))
                    return;
            }
            // An empty result array, which Android delivers when the request is interrupted,
            // counts as denied.
            request.TrySetResult(grantResults.Length > 0 && grantResults.All(r => r == Permission.Granted));
        }

        /// <summary>
        /// Asks for the permissions not yet granted; true when all are granted.
        /// </summary>
        private static Task<bool> request(params string[] permissions)
        {
            // If every permission is already held, no dialog appears and true is returned at once.
            // Otherwise the whole set goes to the dialog.
            if (permissions.All(p => ContextCompat.CheckSelfPermission(context, p) == Permission.Granted))
                return Task.FromResult(true);

            var answer = new TaskCompletionSource<bool>();
            int requestCode;
            lock (_requests)
            {
                requestCode = _nextRequestCode++;
                _requests[requestCode] = answer;
            }
            // The returned task stays pending until the activity forwards the answer for this
            // code.
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, permissions, requestCode);
            return answer.Task;
        }

        public void SetPhoneStatePermissionGranted(bool isGranted) => _isPhoneStatePermissionGranted = isGranted;

        public void SetExternalStoragePermissionGranted(bool isGranted) => _isExternalStoragePermissionGranted = isGranted;

        public void SetCallPermissionGranted(bool isGranted) => _isCallingPermissionGranted = isGranted;

        public async Task CheckLocationPermissionGranted()
        {
            // Recorded as a foreground grant. Because fine and coarse location are asked together,
            // the result is true only when both are granted.
            SetLocationPermissionGranted(true, false, await request(Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation));
        }

        public void SetLocationPermissionGranted(bool foreground, bool background, bool isGranted)
        {
            // The result is true only with a positive answer and at least one scope. For example,
            // (false, false, true) records false.
            IsLocationPermissionGranted = isGranted && (foreground || background);
        }

        public async void GetLocationPermission()
        {
            await CheckLocationPermissionGranted();
            // On API 29 and later, background location needs its own request, and it is asked only
            // after foreground location is granted.
            if (IsLocationPermissionGranted && (int)Build.VERSION.SdkInt >= 29)
                await request(Manifest.Permission.AccessBackgroundLocation);
        }

        public async Task CheckExternalStoragePermissions()
        {
            // True only if both read and write storage are granted.
            SetExternalStoragePermissionGranted(await request(Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage));
        }

        public async Task CheckCallPermission()
        {
            SetCallPermissionGranted(await request(Manifest.Permission.CallPhone));
        }

        public async Task CheckPhoneStatePermission()
        {
            SetPhoneStatePermissionGranted(await request(Manifest.Permission.ReadPhoneState));
        }

        public bool CheckPermissions(params string[] permissions)
        {
            return permissions.All(p => ContextCompat.CheckSelfPermission(context, p) == Permission.Granted);
        }

        /// <summary>
        /// Without the overlay permission the settings screen is opened and deniedAction runs.
        /// </summary>
        public bool CheckOverlayPermission(Action grantedAction, Action deniedAction)
        {
            if (IsOverlayPermissionGranted)
            {
                grantedAction?.Invoke();
                return true;
            }

            // The settings screen opens without waiting for the user, so deniedAction runs right
            // away. A later grant shows up only through IsOverlayPermissionGranted.
            context.StartActivity(new Intent(Settings.ActionManageOverlayPermission, Android.Net.Uri.Parse("package:" + context.PackageName)).AddFlags(ActivityFlags.NewTask));
            deniedAction?.Invoke();
            return false;
        }

        public bool IsBluetoothAppPermissionSet()
        {
            // Below API 31, Bluetooth scan and connect are not runtime permissions, so they count
            // as set.
            return (int)Build.VERSION.SdkInt < 31 || CheckPermissions(Manifest.Permission.BluetoothScan, Manifest.Permission.BluetoothConnect);
        }

        public Task GetBluetoothPermission()
        {
            // The returned task completes when the answer arrives, but its grant result is not
            // passed on.
            return (int)Build.VERSION.SdkInt < 31 ? Task.CompletedTask : request(Manifest.Permission.BluetoothScan, Manifest.Permission.BluetoothConnect);
        }

        public Task CheckBluetoothScanPermission()
        {
            return (int)Build.VERSION.SdkInt < 31 ? Task.CompletedTask : request(Manifest.Permission.BluetoothScan);
        }

        public void SetIgnoreBatteryOptimization()
        {
            // Asks the system for the exemption only when the app is not already exempt.
            if (!GetIgnoreBatteryOptimization())
                context.StartActivity(new Intent(Settings.ActionRequestIgnoreBatteryOptimizations, Android.Net.Uri.Parse("package:" + context.PackageName)).AddFlags(ActivityFlags.NewTask));
        }

        public bool GetIgnoreBatteryOptimization() => powerManager.IsIgnoringBatteryOptimizations(context.PackageName);

        public void OpenBatteryOptimizationSettings()
        {
            // Opens the general battery optimization list, not a screen for this package.
            context.StartActivity(new Intent(Settings.ActionIgnoreBatteryOptimizationSettings).AddFlags(ActivityFlags.NewTask));
        }
    }
}
