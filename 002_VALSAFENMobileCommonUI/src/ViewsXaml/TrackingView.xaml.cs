/*
 * Hosts a tracking screen that shows either a native map or a web railway map inside MapContainer,
 * chosen by the configured map option. The first appearance checks location permission; when it is
 * missing, the map area is hidden and a message shown instead. Otherwise changeMapType applies the
 * option, but only while the view has appeared. The native option hands the view model callbacks
 * that create and remove that map as tracking starts and stops, while the railway option clears
 * those callbacks and swaps in the web view.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs;
using XLabs.Forms.Services;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingView : BaseView<TrackingViewModel>
    {
        private MapEx _map;

        private bool _isAppeared;
        private WebMapView _railWayMap;
        private bool _isPermissionChecked;

        public TrackingView()
        {
            InitializeComponent();
            BindingContextChanged += onBindingContextChanged;
        }

        /// <summary>
        /// Beacon-scanning visibility is pushed to whichever map currently exists; each field is
        /// null after its map is removed.
        /// </summary>
        private void onBeaconScanningStateChanged(EventArgs<bool> args)
        {
            if (_railWayMap != null)
            {
                _railWayMap.IsBeaconScanningViewVisible = args.Value;
            }
            if (_map != null)
            {
                _map.IsBeaconScanningViewVisible = args.Value;
            }
        }

        /// <summary>
        /// Checks the container's children rather than the _railWayMap field.
        /// </summary>
        private bool isRailwayMapOnTheView => MapContainer.Children.Any(c => c is WebMapView);

        private void initRailwayMap()
        {
            if (!isRailwayMapOnTheView)
            {
                _railWayMap = new WebMapView
                {
                    Source = "https://www.openrailwaymap.org/mobile.php",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsBeaconScanningViewVisible = Config.Application.IsBeaconScanningEnabled
                };
                MapContainer.Children.Add(_railWayMap);
            }
        }

        private void initMap()
        {
            // The railway view is removed first so only one map occupies the container.
            removeRailwayMap();
            // While tracking with a live map, it is kept so the drawn path stays.
            if (ViewModel.IsTracking && _map != null)
                return;
            // Prevents adding a second native map when one is already a child.
            if (!MapContainer.Children.Any(c => c is MapEx))
            {
                var app = Config.Application;
                var mapLocation = app.LastMapLocation;
                // Centered on the last saved map location with a radius of 0.3 miles.
                _map = new MapEx(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(mapLocation.Latitude, mapLocation.Longitude), Xamarin.Forms.Maps.Distance.FromMiles(0.3)))
                {
                    IsShowingUser = ViewModel.IsGpsAvailable,
                    HeightRequest = 100,
                    WidthRequest = 960,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                _map.MapType = (Xamarin.Forms.Maps.MapType)app.MapType;
                // From here the view model drives path drawing and path stopping on this map
                // instance.
                ViewModel.PathUpdated = _map.SetPath;
                ViewModel.TrackingStopped = _map.StopPath;
                MapContainer.Children.Add(_map);
                // MessagingCenter keys subscriptions by message name and argument type, so this
                // MapType subscription is separate from the MapOption one under the same name.
                MessagingCenter.Subscribe<EventArgs<Xamarin.Forms.Maps.MapType>>(this, @"ChangeMapType",
                    eventArgs =>
                    {
                        _map.MapType = eventArgs.Value;
                    });
            }
        }

        private void removeMap()
        {
            // The native map is kept while tracking is active.
            if (ViewModel.IsTracking)
                return;
            if (_map != null && MapContainer != null && MapContainer.Children != null)
                MapContainer.Children.Remove(_map);

            _map = null;
            // Drops the MapType subscription together with the map it updated.
            MessagingCenter.Unsubscribe<EventArgs<Xamarin.Forms.Maps.MapType>>(this, @"ChangeMapType");
        }

        private void removeRailwayMap()
        {
            if (!isRailwayMapOnTheView)
                return;
            var webView = MapContainer.Children.FirstOrDefault(x => x is WebMapView);
            if (webView != null)
            {
                MapContainer.Children.Remove(webView);
                _railWayMap = null;
            }
        }

        private void onBindingContextChanged(object sender, EventArgs e)
        {
            // A MapOption message switches between the native and railway maps.
            MessagingCenter.Subscribe<EventArgs<MapOption>>(this, @"ChangeMapType",
                ea =>
                {
                    changeMapType(ea.Value);
                });
            if (ViewModel.PermissionService.IsLocationPermissionGranted)
            {
                changeMapType((MapOption)Config.Application.MapOption);
            }
        }

        private void changeMapType(MapOption option)
        {
            if (!ViewModel.PermissionService.IsLocationPermissionGranted)
                return;
            switch (option)
            {
                case MapOption.OpenStreetMaps:
                    // Ignored until the view has appeared, so hidden views build no maps.
                    if (_isAppeared)
                    {
                        initMap();
                        ViewModel.TrackingEnabledChanged = initMap;
                        ViewModel.TrackingDisabledChanged = removeMap;
                    }
                    break;
                case MapOption.RailwayMaps:
                    if (_isAppeared)
                    {
                        // Clearing the callbacks keeps tracking changes from rebuilding the native
                        // map while the railway option is active.
                        removeMap();
                        ViewModel.TrackingEnabledChanged = null;
                        ViewModel.TrackingDisabledChanged = null;
                        initRailwayMap();
                    }
                    break;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ToolbarItems.Clear();
            // Permission is checked only on the first appearance; later appearances go straight to
            // changeMapType.
            if (!_isPermissionChecked)
            {
                _isPermissionChecked = true;
                // Returning early leaves _isAppeared false, so maps are built only after the
                // button succeeds.
                if (!checkPermission())
                    return;
            }
            _isAppeared = true;
            changeMapType((MapOption)Config.Application.MapOption);
        }

        private bool checkPermission()
        {
            if (!ViewModel.PermissionService.IsLocationPermissionGranted)
            {
                MapContainer.IsVisible = false;
                _message.IsVisible = true;
                // Asks the permission service to check again; its result is not read here.
                ViewModel.PermissionService.CheckLocationPermissionGranted();
                return false;
            }
            _message.IsVisible = false;
            MapContainer.IsVisible = true;
            return true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Makes changeMapType a no-op until the view appears again.
            _isAppeared = false;
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // Retry path: on success it does what OnAppearing does after a passed check.
            if (checkPermission())
            {
                _isAppeared = true;
                changeMapType((MapOption)Config.Application.MapOption);
            }
        }
    }
}
