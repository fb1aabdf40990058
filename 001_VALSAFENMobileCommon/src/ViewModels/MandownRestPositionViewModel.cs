using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The rest position of man-down detection.
    /// </summary>
    public class MandownRestPositionViewModel : BaseSettingsViewModel
    {
        private readonly IDeviceInfoService _deviceInfoService;

        public MandownRestPositionViewModel(IStatusBarService statusBarService, IDeviceInfoService deviceInfoService) : base(statusBarService)
        {
            _deviceInfoService = deviceInfoService;
        }

        /// <summary>
        /// The hint for the i.safe IS655, whose sensor needs the phone laid down to calibrate.
        /// </summary>
        public bool IsIS655HintVisible => _deviceInfoService.IsISafeIs655;

        public GridLength IsIS655HintVisibleRowHeight => IsIS655HintVisible ? GridLength.Auto : new GridLength(0);
    }
}
