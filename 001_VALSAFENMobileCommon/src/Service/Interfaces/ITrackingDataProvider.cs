/*
 * Declares a single query for the time of the last tracking update.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ITrackingDataProvider
    {
        DateTime GetLastUpdateTime();
    }
}
