/*
 * Sends one DragerEventDto and reports success as a bool.
 */
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IDragerService
    {
        Task<bool> SendDragerState(DragerEventDto device);
    }
}
