using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Models.Notifications;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface IMessageProxy
    {
        /// <summary>
        /// Fetches the messages sent to this user, newest first.
        /// </summary>
        Task<List<MessageDto>> GetMessages();
    }
}
