/*
 * Sends a general event DTO or a DragerEventDto, each returning the resulting EventState.
 */
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface IEventProxy
    {
        Task<EventState> SendEvent(ValsafenEventDto eventDto);
        Task<EventState> SendDragerEvent(DragerEventDto eventDto);
    }
}
