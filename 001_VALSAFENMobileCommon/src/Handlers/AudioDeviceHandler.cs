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

        public void Handle(AudioDeviceData data, Dictionary<string, string> connectedDevice)
        {
            if (!Config.Application.IsAudioDeviceHandlerEnabled || data?.Id == null)
            {
                return;
            }

            if (data.State == AudioDeviceState.Unplug || data.State == AudioDeviceState.Disabled)
            {
                _audioDeviceManager.DisconnectDevice(data);
            }
            else if (_audioDeviceManager.HeadsetNames.ContainsKey(data.Id) || _audioDeviceManager.CarSystemNames.ContainsKey(data.Id))
            {
                _audioDeviceManager.ConnecteDevice(data);
            }
        }
    }
}
