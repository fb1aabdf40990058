using System.Collections.Generic;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;
using XLabs.Platform.Services;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Man-down detection: how long the phone may lie still before the pre-alarm, how long the
    /// pre-alarm runs before the alarm, and how much shaking still counts as lying still.
    /// </summary>
    public class MandownSettingsViewModel : BaseSettingsViewModel
    {
        public MandownSettingsViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
            RestPositionCommand = new Command(async () => await Ioc.Resolve<INavigationService>().NavigateTo<MandownRestPositionViewModel>());
        }

        public List<KeyValuePair<string, int>> MandownTimeoutOptions { get; } = TimeOptions(false, 15, 30, 60, 120, 300);

        public int MandownTimeoutIndex
        {
            get => IndexOf(MandownTimeoutOptions, Config.Application.MandownTimeoutIntervalSeconds);
            set => Select(MandownTimeoutOptions, value, MandownTimeoutIndex, v => Config.Application.MandownTimeoutIntervalSeconds = v);
        }

        public List<KeyValuePair<string, int>> PreMandownTimeoutOptions { get; } = TimeOptions(false, 10, 15, 30, 60);

        public int PreMandownTimeoutIndex
        {
            get => IndexOf(PreMandownTimeoutOptions, Config.Application.PreMandownTimeoutIntervalSeconds);
            set => Select(PreMandownTimeoutOptions, value, PreMandownTimeoutIndex, v => Config.Application.PreMandownTimeoutIntervalSeconds = v);
        }

        /// <summary>
        /// Acceleration beyond gravity (m/s²) still taken as lying still.
        /// </summary>
        public double MaxNoiseValue
        {
            get => Config.Application.MaxNoiseValue;
            set
            {
                if (value != Config.Application.MaxNoiseValue)
                {
                    Config.Application.MaxNoiseValue = value;
                    Changed();
                }
            }
        }

        public bool IsRestPositionEnabled => Config.Application.IsRestPositionEnabled;

        public ICommand RestPositionCommand { get; }
    }
}
