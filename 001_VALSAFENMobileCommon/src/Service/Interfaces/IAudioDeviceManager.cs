/*
 * Declares audio device handling: a checker with a single check call, and a manager that keeps
 * headset and car-system name maps and tracks the connected device. The manager connects,
 * disconnects, saves or forgets devices by type, takes the wired headset state, and raises an
 * event whenever the audio device state changes.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using System;
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IAudioDeviceChecker
    {
        void AudioDeviceCheck();
    }
    
    public interface IAudioDeviceManager
    {
        event EventHandler OnAudioDeviceStateChanged;

        Dictionary<string, string> HeadsetNames { get; }
        Dictionary<string, string> CarSystemNames { get; }
        AudioDeviceData ConnectedDevice { get; }

        bool IsHeadset { get; }
        bool IsWiredHeadset { get; }
        bool IsWirelessHeadset { get; }
        bool IsCarSystem { get; }

        void SaveAndConnectDevice(AudioDeviceData data, AudioDeviceType type);
        void ForgetDevice(AudioDeviceType type);
        bool ConnecteDevice(AudioDeviceData data);
        bool DisconnectDevice(AudioDeviceData data);
        void SetWiredHeadsetState(bool connected);
    }
}
