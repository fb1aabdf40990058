/*
 * Sends one status DTO to the server and reports success.
 */
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface IStatusProxy
    {
        Task<bool> SendStatus(StatusDto statusDto);
    }
}
