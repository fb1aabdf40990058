/*
 * Declares one event that passes a DragerDevice to subscribers when data is received.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IDragerScanCallbackHandler
    {
        event EventHandler<DragerDevice> OnDataReceived;
    }
}
