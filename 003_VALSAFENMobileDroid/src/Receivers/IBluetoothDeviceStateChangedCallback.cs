/*
 * Contract for sources that raise an event when a Bluetooth audio device's state changes.
 */
using System;
using Android.Bluetooth;
using Android.Content;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    public interface IBluetoothDeviceStateChangedCallback
    {
        event EventHandler<AudioDeviceDataEventArgs> OnBluetoothDeviceStateChanged;
    }
}
