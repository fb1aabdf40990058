/*
 * Raises SignalStrengthChanged carrying the new strength as an int.
 */
using System;
using XLabs;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IGsmSignalStrengthListener
    {
        event EventHandler<EventArgs<int>> SignalStrengthChanged;
    }
}
