/*
 * Handles one audio device's data against a string-to-string map of connected devices.
 */
using VALSAFEN.Mobile.Common.Models;
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Handlers.Interfaces
{
    public interface IAudioDeviceHandler
    {
        void Handle(AudioDeviceData data, Dictionary<string, string> connectedDevice);
    }
}
