/*
 * Lets the user pick which side keys, push-to-talk and emergency, raise an emergency; the choice
 * is stored in Config.Application. IsDebug tells the page whether to show the two test commands.
 * Those commands fire an emergency through the emergency service, stamped with the current UTC
 * time in Unix milliseconds, but only when the matching key is switched on.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// Which side key of a rugged phone (push-to-talk, emergency) raises the emergency; in debug
    /// a button per key sends a test emergency as that key would.
    /// </summary>
    public class XCoverSettingsViewModel : BaseSettingsViewModel
    {
        private readonly IEmergencyService _emergencyService;
        private readonly IDateTimeService _dateTimeService;

        public XCoverSettingsViewModel(IStatusBarService statusBarService, IEmergencyService emergencyService, IDateTimeService dateTimeService)
            : base(statusBarService)
        {
            _emergencyService = emergencyService;
            _dateTimeService = dateTimeService;
            // The key's switch is read when the command runs, not when it is built, so toggling it
            // later takes effect on the next tap.
            TestPttCommand = new Command(async () => await testKey(IsPttButtonEnabled));
            TestEmergencyCommand = new Command(async () => await testKey(IsEmergencyButtonEnabled));
        }

        public ICommand TestPttCommand { get; }

        public ICommand TestEmergencyCommand { get; }

        public bool IsDebug => Config.Application.IsDebug;

        public bool IsPttButtonEnabled
        {
            get => Config.Application.IsPttButtonEnabled;
            set
            {
                Config.Application.IsPttButtonEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsEmergencyButtonEnabled
        {
            // The value is stored under the config name IsXCoverEmergencyButtonEnabled, which
            // differs from this property's name.
            get => Config.Application.IsXCoverEmergencyButtonEnabled;
            set
            {
                Config.Application.IsXCoverEmergencyButtonEnabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A key that is switched off sends nothing.
        /// </summary>
        private Task<bool> testKey(bool isKeyEnabled)
        {
            // For an enabled key, the result is the task FireEmergency returns, with the time
            // taken at the moment of the test. For a disabled key, it is an already completed task
            // holding false, so the awaiting command finishes at once.
            return isKeyEnabled ? _emergencyService.FireEmergency(true, _dateTimeService.GetUtcNowUnixMilliseconds()) : Task.FromResult(false);
        }
    }
}
