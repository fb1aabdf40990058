/*
 * Declares a disposable GPS source: Start returns a bool, Stop, an availability flag, the last
 * location, and an update event carrying GpsLocationEventArgs.
 */
using System;
using VALSAFEN.Mobile.Common.Models;

namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IGps : IDisposable
    {
        event EventHandler<GpsLocationEventArgs> OnLocationUpdated;

        bool IsAvailable { get; }

        bool Start();

        void Stop();

        GpsLocation LastLocation { get; }
    }
}
