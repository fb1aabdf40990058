/*
 * Starts a timer from an interval in milliseconds and an action for when it elapses.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ILifecheckTimerService
    {
        void StartTimer(long intervalMs, Action elapsedAction);
        void StopTimer();
        bool IsRunning { get; }
    }
}
