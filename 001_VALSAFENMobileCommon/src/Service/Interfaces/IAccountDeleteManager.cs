using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IAccountDeleteManager
    {
        /// <summary>
        /// Asks the portal whether this device's account was deleted; true when it was.
        /// With cleanUp the stored token of a deleted account is dropped.
        /// </summary>
        Task<bool> CheckStatus(bool cleanUp);
    }
}
