using System;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Sizes the feature bar after the screen width: small screens (up to 320 px) get smaller
    /// icons and text. The top row shows only while the feature bar asks for it.
    /// </summary>
    public class ScreenSizeManager : IScreenSizeManager
    {
        private const int _SmallScreenWidth = 320;

        private readonly IDeviceInfoService _deviceInfoService;
        private bool _isTopFrameVisible;

        public ScreenSizeManager(IDeviceInfoService deviceInfoService)
        {
            _deviceInfoService = deviceInfoService;
        }

        public event EventHandler<FbParams> TopFeatureBarChanged;

        private bool isSmallScreen => _deviceInfoService.GetScreenResolution().Width <= _SmallScreenWidth;

        public NamedSize FbMainTextNamedSize => isSmallScreen ? NamedSize.Small : NamedSize.Medium;

        public FbParams GetFbParams()
        {
            var iconSize = isSmallScreen ? 24 : 32;
            var top = _isTopFrameVisible ? 0.2 : 0;
            return new FbParams
            {
                IsTopFrameVisible = _isTopFrameVisible,
                TopLayoutBounds = new Rectangle(0, 0, 1, top),
                MainLayoutBounds = new Rectangle(0, top, 1, 0.8 - top),
                BottomLayoutBounds = new Rectangle(0, 1, 1, 0.2),
                TopIconSize = iconSize * 0.75,
                MainIconSize = iconSize,
                UnderlineSize = iconSize / 8.0
            };
        }

        /// <summary>
        /// Shows or hides the top row and tells the listeners the new layout.
        /// </summary>
        public void OnTopFeatureBarChanged()
        {
            _isTopFrameVisible = !_isTopFrameVisible;
            TopFeatureBarChanged?.Invoke(this, GetFbParams());
        }
    }
}
