using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The tracking tab: the user starts and stops GPS tracking (where the profile allows it); each
    /// tracking fix is drawn on the map's path, kept as the place the map opens at, and sent to the server
    /// as tracking data.
    /// </summary>
    public class TrackingViewModel : BaseViewModel
    {
        private const string _Tag = nameof(TrackingViewModel);

        private readonly ITrackingService _trackingService;
        private readonly List<Position> _path = new List<Position>();

        public TrackingViewModel(ITrackingService trackingService, IPermissionService permissionService)
        {
            _trackingService = trackingService;
            PermissionService = permissionService;

            RunTrackingCommand = new Command(runTracking);
            StopTrackingCommand = new Command(stopTracking);

            StateMachine.Manager.AddListener<GpsLocation>(StateKind.TrackingUpdate, onTrackingUpdate);
            foreach (var stateKind in new[] { StateKind.LocationTrackingStarted, StateKind.LocationTrackingStopped })
            {
                StateMachine.Manager.AddListener(stateKind, () => NotifyPropertyChanged(string.Empty), true);
            }

            Config.Account.UserProfile.UserProfileUpdated += (s, e) => NotifyPropertyChanged(string.Empty);
        }

        public IPermissionService PermissionService { get; }

        public Command RunTrackingCommand { get; }

        public Command StopTrackingCommand { get; }

        /// <summary>
        /// Set by the view: the path drawn so far, and the end of the drawn path.
        /// </summary>
        public Action<IList<Position>> PathUpdated { get; set; }

        public Action TrackingStopped { get; set; }

        /// <summary>
        /// Set by the view: the map follows the user's tracking being switched on and off.
        /// </summary>
        public Action TrackingEnabledChanged { get; set; }

        public Action TrackingDisabledChanged { get; set; }

        /// <summary>
        /// The user's tracking runs.
        /// </summary>
        public bool IsTracking => StateMachine.Manager.ChangeLocationTrackingStatus().IsTrackingEnabled;

        /// <summary>
        /// The user may start tracking: the profile allows it and it does not run yet.
        /// </summary>
        public bool IsTrackingEnabled => Config.Account.UserProfile.IsTrackingEnabled && !IsTracking;

        public bool IsStopTrackingEnabled => IsTracking;

        public bool IsGpsAvailable => StateMachine.Manager.ChangeLocationTrackingStatus().IsSystemGpsProviderEnabled;

        public bool IsMapPermissionHintVisible => !PermissionService.IsLocationPermissionGranted;

        /// <summary>
        /// The view has asked for the location on appearing; the hint shows what the phone has granted since.
        /// </summary>
        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(nameof(IsMapPermissionHintVisible));
        }

        private void runTracking()
        {
            var tracking = StateMachine.Manager.ChangeLocationTrackingStatus();
            tracking.IsTrackingEnabled = true;
            tracking.StartTracking();
            lock (_path)
            {
                _path.Clear();
            }

            TrackingEnabledChanged?.Invoke();
            NotifyPropertyChanged(string.Empty);
        }

        private void stopTracking()
        {
            var tracking = StateMachine.Manager.ChangeLocationTrackingStatus();
            tracking.IsTrackingEnabled = false;
            tracking.StopTracking();
            TrackingStopped?.Invoke();
            TrackingDisabledChanged?.Invoke();
            NotifyPropertyChanged(string.Empty);
        }

        private async void onTrackingUpdate(GpsLocation location)
        {
            if (!IsTracking)
            {
                return;
            }

            Config.Application.LastMapLocation = location;
            List<Position> path;
            lock (_path)
            {
                _path.Add(new Position(location.Latitude, location.Longitude));
                path = new List<Position>(_path);
            }

            Device.BeginInvokeOnMainThread(() => PathUpdated?.Invoke(path));
            if (!await _trackingService.SendTrackingData())
            {
                Lo.Info(_Tag, "Tracking data not sent");
            }
        }
    }
}
