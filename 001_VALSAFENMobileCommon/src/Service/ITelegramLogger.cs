/*
 * Sends one text message and reports whether it was sent.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service
{
    public interface ITelegramLogger
    {
        Task<bool> SentMessage(string text);
    }
}
