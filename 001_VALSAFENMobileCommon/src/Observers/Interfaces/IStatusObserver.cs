/*
 * An IObserver that sends status and also gives awaitable app-started and app-stopped reports,
 * each returning a bool.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IStatusObserver : IObserver
    {
        bool IsRunned { get; }
        Task<bool> SendAppStarted();
        Task<bool> SendAppStoped();
        void SendStatus();
        void Restart();
    }
}
