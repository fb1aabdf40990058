/*
 * Gives the current UTC time in Unix milliseconds and the current DateTime.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IDateTimeService
    {
        long GetUtcNowUnixMilliseconds();
        DateTime GetNowDateTime();
    }
}
