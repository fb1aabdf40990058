/*
 * Declares an asynchronous check that returns a VersionState.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IVersionValidationService
    {
        Task<VersionState> GetVersionState();
    }
}
