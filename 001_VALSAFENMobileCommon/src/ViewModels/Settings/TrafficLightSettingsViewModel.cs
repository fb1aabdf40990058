/*
 * One switch backed by Config.Application.IsTrafficLightEnabled. A change is written to the config
 * and announced through NotifyPropertyChanged, with no Changed call.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// Whether the feature bar shows the traffic light banner.
    /// </summary>
    public class TrafficLightSettingsViewModel : BaseSettingsViewModel
    {
        public TrafficLightSettingsViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
        }

        public bool IsTrafficLightEnabled
        {
            get => Config.Application.IsTrafficLightEnabled;
            set
            {
                Config.Application.IsTrafficLightEnabled = value;
                NotifyPropertyChanged();
            }
        }
    }
}
