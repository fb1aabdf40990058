/*
 * Extends the ApplicationMode updater with an asynchronous TryToActivate that reports a bool.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IApplicationModeManager : IStateUpdater<ApplicationMode>
    {
        Task<bool> TryToActivate();
    }
}
