/*
 * Contract to test reachability asynchronously and react to connection state.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Droid
{
    public interface IConnectionChecker
    {
        Task<bool> IsReachable(bool handle);

        void HandleInetConnectionState(bool isReacheble);
    }
}
