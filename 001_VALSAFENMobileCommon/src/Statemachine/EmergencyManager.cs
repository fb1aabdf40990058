using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// The emergency alarm: the emergency service raises and cancels the event, the state machine
    /// keeps its state and start time and tells the listeners.
    /// </summary>
    public class EmergencyManager : IEmergencyManager
    {
        private readonly ApplicationStateManager _manager;

        public EmergencyManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        private EmergencyState current => _manager.Holder.CurrentEmergencyState;

        public async Task<EmergencyState> RunEmergency()
        {
            if (current == EmergencyState.Alarm)
            {
                return current;
            }

            var startedAt = ApplicationStateManager.Now;
            var isFired = await ApplicationStateManager.Services.EmergencyService.FireEmergency(false, startedAt);
            return fired(isFired, startedAt);
        }

        /// <summary>
        /// An emergency still running when the app stopped is raised again with its first start time.
        /// </summary>
        public async Task<EmergencyState> RestoreEmergency()
        {
            if (current != EmergencyState.Alarm)
            {
                return current;
            }

            var startedAt = _manager.Holder.EmergencyStartedTimeSpan;
            var isFired = await ApplicationStateManager.Services.EmergencyService.FireEmergency(false, startedAt, true);
            return fired(isFired, startedAt);
        }

        private EmergencyState fired(bool isFired, long startedAt)
        {
            if (!isFired)
            {
                _manager.Holder.Set(EmergencyState.None);
                _manager.Notify(StateKind.AlarmNotStarted);
                return EmergencyState.None;
            }

            _manager.Holder.SetTime(nameof(IApplicationStateHolder.EmergencyStartedTimeSpan), startedAt);
            _manager.Holder.Set(EmergencyState.Alarm);
            _manager.Notify(StateKind.EmergencyFired);
            _manager.EventFired();
            return EmergencyState.Alarm;
        }

        /// <summary>
        /// The local alarm ends whatever the server answers, before the cancel is sent, so that a
        /// restore meanwhile finds nothing to raise again; the result is the service's.
        /// </summary>
        public async Task<bool> CancelEvent()
        {
            if (current == EmergencyState.None)
            {
                return false;
            }

            _manager.Holder.Set(EmergencyState.None);
            var isCanceled = await ApplicationStateManager.Services.EmergencyService.CancelEvent();
            _manager.Holder.SetTime(nameof(IApplicationStateHolder.EmergencyStartedTimeSpan), 0);
            _manager.Notify(StateKind.EmergencyCanceled);
            _manager.EventEnded();
            return isCanceled;
        }
    }
}
