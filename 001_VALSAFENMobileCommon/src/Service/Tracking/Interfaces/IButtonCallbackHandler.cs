/*
 * Declares button callbacks: events for a found NativeButton, a click carrying an int, and an
 * update of the connected button, plus a settable ConnectedButton of type BleButton.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IButtonCallbackHandler
    {
        event EventHandler<NativeButton> OnButtonFound;

        event EventHandler<int> OnButtonClicked;

        BleButton ConnectedButton { get; set; }

        event EventHandler<object> OnConnectedButtonUpdate;
    }
}
