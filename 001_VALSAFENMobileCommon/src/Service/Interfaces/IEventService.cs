/*
 * Base for event services: cancel, repeat by EventKind, and start the alarm sound.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IEventService
    {
        Task<bool> CancelEvent();
        Task RepeatEvent(Server.Proxies.Dto.EventKind eventType);

        void StartAlarmtSound();
    }
}
