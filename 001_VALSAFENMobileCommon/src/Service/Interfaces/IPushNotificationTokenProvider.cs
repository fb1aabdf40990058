/*
 * Declares an asynchronous source of the push notification token as a string.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IPushNotificationTokenProvider
    {
        Task<string> GetToken();
    }
}
