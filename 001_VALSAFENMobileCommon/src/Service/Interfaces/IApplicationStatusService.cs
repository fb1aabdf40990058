using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// Sends status reports to the portal; the results are true on success.
    /// </summary>
    public interface IApplicationStatusService
    {
        Task<bool> SendStatusAppStart();
        Task<bool> SendStatusAppStop();

        /// <summary>
        /// The periodic status report.
        /// </summary>
        Task<bool> SendStatusCheck(bool isForced);

        Task SendStatusLowBattery();
    }
}
