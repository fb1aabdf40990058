/*
 * Declares an asynchronous call that opens the app in the store.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IStoreManager
    {
        Task OpenAppInStore();
    }
}
