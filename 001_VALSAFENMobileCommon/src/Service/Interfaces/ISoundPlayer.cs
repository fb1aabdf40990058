/*
 * Declares a playable sound with Play, Stop, vibration by VibrationPower, and a plain EventHandler
 * event, OnAudioFinished.
 */
using System;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ISoundPlayer
    {
        event EventHandler OnAudioFinished;

        void Play();

        void Stop();

        void Vibrate(VibrationPower type);
    }
}
