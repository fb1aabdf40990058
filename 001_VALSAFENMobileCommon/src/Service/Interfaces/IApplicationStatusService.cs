using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// Sends the device status to the server; each returns true when the server took it.
    /// </summary>
    public interface IApplicationStatusService
    {
        /// <summary>
        /// With onlyIfChanged, a status equal to the last one sent is not sent again.
        /// </summary>
        Task<bool> SendStatusCheck(bool onlyIfChanged);

        Task<bool> SendStatusAppStart();

        Task<bool> SendStatusAppStop();

        Task<bool> SendStatusLowBattery();
    }
}
