/*
 * Sends and loads settings, each reporting success, and applies a master configuration.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface ISettingsProxy
    {
        Task<bool> SendSettings();
        Task<bool> LoadSettings();
        Task CheckAndApplyMasterConfig();
    }
}
