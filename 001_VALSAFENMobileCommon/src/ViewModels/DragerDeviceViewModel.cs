using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One Dräger device in the device list.
    /// </summary>
    public class DragerDeviceViewModel : BaseViewModel
    {
        private DragerDevice _dragerDevice;
        private ButtonState _state;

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
    }
}
