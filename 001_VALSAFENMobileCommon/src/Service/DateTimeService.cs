/*
 * Gives the current time, as UTC Unix milliseconds and as a local DateTime, behind an interface
 * callers can substitute.
 */
using System;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    public class DateTimeService : IDateTimeService
    {
        public long GetUtcNowUnixMilliseconds()
        {
            return DateTime.UtcNow.ToUnixTimeMilliseconds();
        }

        public DateTime GetNowDateTime()
        {
            return DateTime.Now;
        }
    }
}
