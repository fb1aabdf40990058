using System;
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// How often tracking sends the position, how beacons are read (gate or room) and the weakest
    /// beacon signal still counted.
    /// </summary>
    public class LocationSettingsViewModel : BaseSettingsViewModel
    {
        public LocationSettingsViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
        }

        /// <summary>
        /// Raised when the screen shows again, so the pickers draw the current values.
        /// </summary>
        public event EventHandler OnRedraw;

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            OnRedraw?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Seconds between two tracking positions (GpsTracker).
        /// </summary>
        public List<KeyValuePair<string, int>> LocationUpdateOptions { get; } = TimeOptions(false, 10, 30, 60, 120, 300);

        public int LocationUpdateTimeIndex
        {
            get => IndexOf(LocationUpdateOptions, Config.Application.LocationUpdateIntervalSeconds);
            set => Select(LocationUpdateOptions, value, LocationUpdateTimeIndex, v => Config.Application.LocationUpdateIntervalSeconds = v);
        }

        public List<KeyValuePair<string, BeaconMode>> BeaconModeOptions { get; } =
            Enum.GetValues(typeof(BeaconMode)).Cast<BeaconMode>().Select(m => new KeyValuePair<string, BeaconMode>(m.ToString(), m)).ToList();

        public int BeaconModeOptionIndex
        {
            get => IndexOf(BeaconModeOptions, Config.Application.BeaconModeOption);
            set => Select(BeaconModeOptions, value, BeaconModeOptionIndex, v => Config.Application.BeaconModeOption = v);
        }

        /// <summary>
        /// Beacons weaker than this (dBm) are left out when the RSSI filter is on.
        /// </summary>
        public double MinBeaconRssi
        {
            get => Config.Application.MinBeaconRssi;
            set
            {
                if ((int)value != Config.Application.MinBeaconRssi)
                {
                    Config.Application.MinBeaconRssi = (int)value;
                    Changed();
                }
            }
        }
    }
}
