/*
 * Tracks which audio device is in use, and keeps the saved Bluetooth headsets and car systems as
 * id-to-name dictionaries in the application settings. A wired headset is a plain flag that the
 * platform sets. A wireless headset or car system is whatever connected device has its id in the
 * matching saved dictionary. Every change to the connection, the wired flag or the saved lists
 * raises OnAudioDeviceStateChanged, so listeners can read the state again.
 */
using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// The audio device in use (wired headset, or a saved Bluetooth headset or car system) and
    /// the saved devices, which live in the application settings.
    /// </summary>
    public class AudioDeviceManager : IAudioDeviceManager
    {
        /// <summary>
        /// Single shared instance, created on first access through Instance.
        /// </summary>
        private static AudioDeviceManager _instance;

        private bool _isWiredHeadset;

        private AudioDeviceManager()
        {
        }

        public static IAudioDeviceManager Instance => _instance ?? (_instance = new AudioDeviceManager());

        public event EventHandler OnAudioDeviceStateChanged;

        /// <summary>
        /// A null setting yields a new empty dictionary on each read, so edits to it are lost
        /// unless the dictionary is assigned back to the setting.
        /// </summary>
        public Dictionary<string, string> HeadsetNames => Config.Application.HeadsetNames ?? new Dictionary<string, string>();

        public Dictionary<string, string> CarSystemNames => Config.Application.CarSystemNames ?? new Dictionary<string, string>();

        public AudioDeviceData ConnectedDevice { get; private set; }

        public bool IsHeadset => IsWiredHeadset || IsWirelessHeadset;

        public bool IsWiredHeadset => _isWiredHeadset;

        /// <summary>
        /// A connected device counts as a headset only if its id is among the saved headsets. An
        /// unsaved device is neither a headset nor a car system.
        /// </summary>
        public bool IsWirelessHeadset => ConnectedDevice?.Id != null && HeadsetNames.ContainsKey(ConnectedDevice.Id);

        public bool IsCarSystem => ConnectedDevice?.Id != null && CarSystemNames.ContainsKey(ConnectedDevice.Id);

        public void SaveAndConnectDevice(AudioDeviceData data, AudioDeviceType type)
        {
            var names = type == AudioDeviceType.Headset ? HeadsetNames : CarSystemNames;
            // Adds or overwrites by id, so saving the same device again only updates its name.
            names[data.Id] = data.Name;
            if (type == AudioDeviceType.Headset)
            {
                // Writing the dictionary back keeps the change even when the getter handed out a
                // new empty one.
                Config.Application.HeadsetNames = names;
            }
            else
            {
                Config.Application.CarSystemNames = names;
            }

            ConnecteDevice(data);
        }

        public void ForgetDevice(AudioDeviceType type)
        {
            var names = type == AudioDeviceType.Headset ? HeadsetNames : CarSystemNames;
            // The connected device is dropped only when it belongs to the list being forgotten.
            if (ConnectedDevice?.Id != null && names.ContainsKey(ConnectedDevice.Id))
            {
                ConnectedDevice = null;
            }

            if (type == AudioDeviceType.Headset)
            {
                // Forgets every saved device of this type, not just the connected one.
                Config.Application.HeadsetNames = new Dictionary<string, string>();
            }
            else
            {
                Config.Application.CarSystemNames = new Dictionary<string, string>();
            }

            OnAudioDeviceStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool ConnecteDevice(AudioDeviceData data)
        {
            if (data?.Id == null)
            {
                return false;
            }

            ConnectedDevice = data;
            OnAudioDeviceStateChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool DisconnectDevice(AudioDeviceData data)
        {
            // Only the currently connected device, matched by id, can be disconnected. Any other
            // device returns false and raises no event.
            if (data?.Id == null || ConnectedDevice?.Id != data.Id)
            {
                return false;
            }

            ConnectedDevice = null;
            OnAudioDeviceStateChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void SetWiredHeadsetState(bool connected)
        {
            // Setting the same state again raises no event.
            if (_isWiredHeadset == connected)
            {
                return;
            }

            _isWiredHeadset = connected;
            OnAudioDeviceStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
