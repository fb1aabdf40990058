using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers.Interfaces;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Handlers
{
    /// <summary>
    /// While the audio device handling is on, a saved headset or car system that connects becomes
    /// the device in use, and stops being it when it disconnects.
    /// </summary>
    public class AudioDeviceHandler : IAudioDeviceHandler
    {
        private readonly IAudioDeviceManager _audioDeviceManager;

        public AudioDeviceHandler(IAudioDeviceManager audioDeviceManager)
        {
            _audioDeviceManager = audioDeviceManager;
        }

        public void Handle(AudioDeviceData date, Dictionary<string, string> connectedDevice)
        {
            if (!Config.Application.IsAudioDeviceHandlerEnabled || date?.Id == null)
            {
                return;
            }

            if (date.State == AudioDeviceState.Unplug || date.State == AudioDeviceState.Disabled)
            {
                _audioDeviceManager.DisconnectDevice(date);
            }
            else if (_audioDeviceManager.HeadsetNames.ContainsKey(date.Id) || _audioDeviceManager.CarSystemNames.ContainsKey(date.Id))
            {
                _audioDeviceManager.ConnecteDevice(date);
            }
        }
    }
}
