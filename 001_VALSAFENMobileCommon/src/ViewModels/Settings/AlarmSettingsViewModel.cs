/*
 * Exposes the alarm-tone settings to a settings page. The tone names come from two ringtone
 * settings services, and the switches read and write Config.Application directly. Two commands
 * open the sound picker, each initialised with one of those services. The picker changes the
 * services rather than this view model, so the tone names are announced again each time the page
 * appears. The two tone switches call Changed after writing; the loud-tone, update-notification
 * and own-alarm switches only write the config.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// The tones of new and changed organisation alarms, and whether the own alarms are listed.
    /// </summary>
    public class AlarmSettingsViewModel : BaseSettingsViewModel
    {
        /// <summary>
        /// Held so that the commands and the Sound getters both reach the same service instance
        /// that the picker is given.
        /// </summary>
        private readonly INewAlarmRingtoneSettingsService _newAlarmRingtone;
        private readonly IAlarmChangeRingtoneSettingsService _alarmChangeRingtone;

        public AlarmSettingsViewModel(IStatusBarService statusBarService, INewAlarmRingtoneSettingsService newAlarmRingtone,
            IAlarmChangeRingtoneSettingsService alarmChangeRingtone) : base(statusBarService)
        {
            _newAlarmRingtone = newAlarmRingtone;
            _alarmChangeRingtone = alarmChangeRingtone;
            // Each command pushes SoundPickerViewModel and hands it the matching service through
            // Init before the page shows. The lambda captures the field, so the picker writes to
            // the same service that NewAlarmTone reads.
            NewAlarmToneCommand = new Command(async () => await Navigation.PushAsync<SoundPickerViewModel>((picker, page) => picker.Init(_newAlarmRingtone)));
            ChangeAlarmToneCommand = new Command(async () => await Navigation.PushAsync<SoundPickerViewModel>((picker, page) => picker.Init(_alarmChangeRingtone)));
        }

        /// <summary>
        /// The tones may have been picked on the sound picker.
        /// </summary>
        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // Raised by name because NewAlarmTone and ChangeAlarmTone have no setter that would
            // notify on its own.
            NotifyPropertyChanged(nameof(NewAlarmTone));
            NotifyPropertyChanged(nameof(ChangeAlarmTone));
        }

        public Command NewAlarmToneCommand { get; }

        public Command ChangeAlarmToneCommand { get; }

        public string NewAlarmTone => _newAlarmRingtone.Sound;

        public string ChangeAlarmTone => _alarmChangeRingtone.Sound;

        public bool IsNewAlarmToneEnabled
        {
            // Backed by the application config, so the value outlives this view model and is
            // shared with every other reader of Config.Application.
            get => Config.Application.IsNewAlarmToneEnabled;
            set
            {
                Config.Application.IsNewAlarmToneEnabled = value;
                // Changed comes from BaseSettingsViewModel and is called after the config write,
                // so it sees the new value.
                Changed();
            }
        }

        public bool IsAlarmChangedToneEnabled
        {
            get => Config.Application.IsAlarmChangedToneEnabled;
            set
            {
                Config.Application.IsAlarmChangedToneEnabled = value;
                Changed();
            }
        }

        public bool IsLoudNewAlarmToneEnabled
        {
            get => Config.Application.IsLoudNewAlarmToneEnabled;
            // Writes straight through with no Changed call or property notification, unlike the
            // two tone switches above.
            set => Config.Application.IsLoudNewAlarmToneEnabled = value;
        }

        public bool IsLoudAlarmChangedToneEnabled
        {
            get => Config.Application.IsLoudAlarmChangedToneEnabled;
            set => Config.Application.IsLoudAlarmChangedToneEnabled = value;
        }

        public bool IsUpdateNotificationEnable
        {
            get => Config.Application.IsUpdateNotificationEnabled;
            set => Config.Application.IsUpdateNotificationEnabled = value;
        }

        public bool HideOwnAlarms
        {
            get => Config.Application.HideOwnAlarms;
            set => Config.Application.HideOwnAlarms = value;
        }
    }
}
