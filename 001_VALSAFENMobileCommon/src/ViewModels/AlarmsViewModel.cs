using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The alarms tab: the organisation's alarms, read from the server each time the tab appears.
    /// Alarms this device raised are marked for a lone worker, or left out with HideOwnAlarms; a
    /// tapped alarm opens its details. While an alarm of this device is fired, a button stops its
    /// sound.
    /// </summary>
    public class AlarmsViewModel : BaseViewModel
    {
        private readonly IAlarmProxy _alarmProxy;
        private readonly IAlarmManager _alarmManager;
        private readonly IRingtoneService _ringtoneService;
        private List<AlarmDetailsViewModel> _alarmsList = new List<AlarmDetailsViewModel>();
        private AlarmDetailsViewModel _selectedAlarm;

        public AlarmsViewModel(IAlarmProxy alarmProxy, IAlarmManager alarmManager, IRingtoneService ringtoneService)
        {
            _alarmProxy = alarmProxy;
            _alarmManager = alarmManager;
            _ringtoneService = ringtoneService;

            OpenAlarmDetailsCommand = new Command(async () => await openAlarmDetails());
            StopAlarmSoundCommand = new Command(() => _ringtoneService.StopAlarmAudio());
        }

        public ICommand OpenAlarmDetailsCommand { get; }

        public ICommand StopAlarmSoundCommand { get; }

        public bool IsMobileAlarmViewEnabled => _alarmManager.IsAlarmViewEnabled;

        public bool IsOwnAlarmNeeded => Config.Account.UserProfile.IsMobileLoneworkerEnabled && !Config.Application.HideOwnAlarms;

        public bool IsButtonVisible => EventHelper.IsFired;

        public List<AlarmDetailsViewModel> AlarmsList
        {
            get => _alarmsList;
            private set => SetProperty(ref _alarmsList, value);
        }

        public AlarmDetailsViewModel SelectedAlarm
        {
            get => _selectedAlarm;
            set => SetProperty(ref _selectedAlarm, value);
        }

        public override async void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(string.Empty);
            await LoadAlarms();
        }

        /// <summary>
        /// The feature bar gets the number of open alarms (not closed yet); a failed call keeps the
        /// list shown.
        /// </summary>
        public async Task LoadAlarms()
        {
            var alarms = await _alarmProxy.GetAlarms();
            if (alarms != null)
            {
                AlarmsList = alarms.Select(a => new AlarmDetailsViewModel(a)).Where(a => !(a.IsOwnAlarm && Config.Application.HideOwnAlarms)).ToList();
                _alarmManager.AlarmCount = AlarmsList.Count(a => a.AlarmState == AlarmState.Raised || a.AlarmState == AlarmState.Accepted);
            }
        }

        /// <summary>
        /// Opens the alarm (of a notification) with the list read again.
        /// </summary>
        public async Task ShowAlarmDetails(int alarmId)
        {
            await LoadAlarms();
            SelectedAlarm = AlarmsList.FirstOrDefault(a => a.AlarmId == alarmId);
            await openAlarmDetails();
        }

        private async Task openAlarmDetails()
        {
            var alarm = SelectedAlarm;
            if (alarm != null)
            {
                await Navigation.PushAsync<AlarmDetailsViewModel>((viewModel, page) => viewModel.Init(alarm));
            }
        }
    }
}
