using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One Bluetooth button in the list of the button screen.
    /// </summary>
    public class BluetoothButtonViewModel : BaseViewModel
    {
        public BluetoothButtonViewModel(BleButton button)
        {
            Button = button;
        }

        public BleButton Button { get; }

        public string Aliase => Button.Aliase;

        public ButtonState State => Button.State;

        public bool IsConnected => State == ButtonState.Connected;
    }
}
