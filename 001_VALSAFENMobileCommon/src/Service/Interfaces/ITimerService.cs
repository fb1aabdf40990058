/*
 * Declares a timer started with an interval in milliseconds and an action to run on elapse, with
 * stop, restart and a running flag.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ITimerService
    {
        void StartTimer(long intervalMs, Action elapsedAction);

        void StopTimer();

        void Restart();

        bool IsRunning { get; }
    }
}
