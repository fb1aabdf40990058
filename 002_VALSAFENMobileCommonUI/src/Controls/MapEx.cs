using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Map that draws the path of the running tracking (SetPath, StopPath) and shows the beacon scanning
    /// view over it while IsBeaconScanningViewVisible.
    /// </summary>
    public class MapEx : Map
    {
        public static readonly BindableProperty PathProperty =
            BindableProperty.Create(nameof(Path), typeof(IList<Position>), typeof(MapEx), null);

        public static readonly BindableProperty IsBeaconScanningViewVisibleProperty =
            BindableProperty.Create(nameof(IsBeaconScanningViewVisible), typeof(bool), typeof(MapEx), false);

        public MapEx(MapSpan region) : base(region)
        {
        }

        /// <summary>
        /// The positions of the tracking so far, oldest first; null when no path is drawn.
        /// </summary>
        public IList<Position> Path
        {
            get => (IList<Position>)GetValue(PathProperty);
            private set => SetValue(PathProperty, value);
        }

        public bool IsBeaconScanningViewVisible
        {
            get => (bool)GetValue(IsBeaconScanningViewVisibleProperty);
            set => SetValue(IsBeaconScanningViewVisibleProperty, value);
        }

        public void SetPath(IList<Position> path)
        {
            Path = new List<Position>(path);
        }

        public void StopPath()
        {
            Path = null;
        }
    }
}
