/*
 * Adds man-down handling to IEventService: fire, test, repeat and reset calls, a pre-alarm that
 * can be started, stopped and queried, and events for cancel and timer reset.
 */
using System;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IManDownService : IEventService
    {
        event Action OnManDownEventCancel;
        event Action OnManDownEventResetTimer;
        Task<bool> CancelEvent();
        Task<bool> FireManDown(bool isRestore = false);
        Task<bool> FireTestManDown();
        bool IsPreAlarmRunning { get; }
        void PreventManDownWithNotifier();
        Task RepeatManDown();
        void ResetMandownEvent();
        void ResetTimerForManDown();
        void StartPreAlarm();
        void StopPreAlarm();
    }
}
