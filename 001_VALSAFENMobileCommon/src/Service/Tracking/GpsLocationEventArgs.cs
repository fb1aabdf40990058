using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking
{
    /// <summary>
    /// A new location from the GPS.
    /// </summary>
    public class GpsLocationEventArgs : EventArgs
    {
        public GpsLocationEventArgs(GpsLocation newLocation)
        {
            NewLocation = newLocation;
        }

        public GpsLocation NewLocation { get; }
    }
}
