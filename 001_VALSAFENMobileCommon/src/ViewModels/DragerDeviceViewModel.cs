using System;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One Dräger device in the device list.
    /// </summary>
    public class DragerDeviceViewModel : BaseViewModel
    {
        private DragerDevice _dragerDevice;
        private ButtonState _state;
        private bool _isSelected;
        private bool _isConnected;

        public DragerDevice DragerDevice
        {
            get => _dragerDevice;
            set
            {
                _dragerDevice = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(Mac));
            }
        }

        public ButtonState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        /// <summary>
        /// The device's Bluetooth address.
        /// </summary>
        public string Mac => DragerDevice?.Address;

        /// <summary>
        /// Raised around the pairing that selecting the device starts.
        /// </summary>
        public event EventHandler PairingStart;

        public event EventHandler PairingStop;

        /// <summary>
        /// A device with an address that is not yet paired.
        /// </summary>
        public bool CanPair => !string.IsNullOrEmpty(Mac) && !IsConnected;

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        /// <summary>
        /// Selecting the device pairs it once the tap has been handled (the screen subscribes to
        /// the pairing events after selecting).
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value) && value && CanPair)
                {
                    Device.BeginInvokeOnMainThread(pair);
                }
            }
        }

        /// <summary>
        /// The paired PAC becomes the detector the app watches (standard mode, by its address).
        /// </summary>
        private void pair()
        {
            PairingStart?.Invoke(this, EventArgs.Empty);
            StateMachine.Manager.ChangeDragerMode().To(DragerMode.Standard);
            StateMachine.Manager.ChangeDragerEventState().ConnectCurrentDevice(Mac);
            StateMachine.Manager.ChangeDragerPacState().To(DragerPacState.Connected);
            State = ButtonState.Connected;
            IsConnected = true;
            PairingStop?.Invoke(this, EventArgs.Empty);
        }
    }
}
