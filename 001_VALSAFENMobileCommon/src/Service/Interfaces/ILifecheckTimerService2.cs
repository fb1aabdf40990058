/*
 * A timer that takes vibration points in seconds, a vibration action, the alarm interval, an alarm
 * action, and a per-tick callback with a TimeSpan.
 */
using System;
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ILifecheckTimerService2
    {
        void StartTimer(List<int> vibrationIntervalSec, Action vibration, TimeSpan alarmInterval, Action alarmStart, Action<TimeSpan> timerTickAction);
        void StopTimer();
        bool IsRunning { get; }
    }
}
