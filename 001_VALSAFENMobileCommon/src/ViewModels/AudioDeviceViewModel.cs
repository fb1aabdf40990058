/*
 * Shows a settings page for the audio devices by reading the audio device manager and the
 * application configuration. OnViewAppearing subscribes to the manager's state-change event and
 * OnViewDisappearing unsubscribes, so the two calls must come in pairs. Each change raises a
 * property-changed notification with an empty name, which makes bindings reread every property.
 * The forget command passes a device type to the manager.
 */
using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Audio devices the alarm sound goes to: whether the app handles them, the wired headset's
    /// state and the saved wireless headset and car system, which can be forgotten.
    /// </summary>
    public class AudioDeviceViewModel : BaseSettingsViewModel
    {
        private readonly IAudioDeviceManager _audioDeviceManager;

        public AudioDeviceViewModel(IStatusBarService statusBarService, IAudioDeviceManager audioDeviceManager) : base(statusBarService)
        {
            _audioDeviceManager = audioDeviceManager;
            // The command's parameter is the device type handed to ForgetDevice, so one command
            // serves both the headset and the car system rows.
            ForgetCommand = new Command<AudioDeviceType>(type => _audioDeviceManager.ForgetDevice(type));
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            _audioDeviceManager.OnAudioDeviceStateChanged += onAudioDeviceStateChanged;
            // Refreshes every binding on appearing, because changes made while the page was hidden
            // raised no notification here.
            NotifyPropertyChanged(string.Empty);
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            _audioDeviceManager.OnAudioDeviceStateChanged -= onAudioDeviceStateChanged;
        }

        private void onAudioDeviceStateChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged(string.Empty);
        }

        public bool IsAudioDeviceHandlerEnabled
        {
            get => Config.Application.IsAudioDeviceHandlerEnabled;
            set
            {
                // The value lives in the application configuration and not in a field, so the
                // getter always reads the stored setting.
                Config.Application.IsAudioDeviceHandlerEnabled = value;
                Changed();
            }
        }

        public bool IsWiredEnabled => _audioDeviceManager.IsWiredHeadset;

        /// <summary>
        /// Joins the manager's stored names with commas: saved headsets "A" and "B" give "A, B".
        /// None gives an empty string, and IsHeadsetSaved is then false.
        /// </summary>
        public string HeadsetName => string.Join(", ", _audioDeviceManager.HeadsetNames.Values);

        public string CarSystemName => string.Join(", ", _audioDeviceManager.CarSystemNames.Values);

        public bool IsHeadsetSaved => _audioDeviceManager.HeadsetNames.Count > 0;

        public bool IsCarSystemSaved => _audioDeviceManager.CarSystemNames.Count > 0;

        public ICommand ForgetCommand { get; }
    }
}
