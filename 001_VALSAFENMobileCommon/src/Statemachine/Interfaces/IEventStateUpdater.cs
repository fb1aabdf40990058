/*
 * Declares an asynchronous counterpart of IStateUpdater whose ToAsync reports a bool.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IEventStateUpdater<T>
    {
        Task<bool> ToAsync(T newState, bool needNotification = true);
    }
}
