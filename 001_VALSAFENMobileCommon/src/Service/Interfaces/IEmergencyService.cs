/*
 * Adds firing an emergency (test flag, start timestamp, optional restore) and repeating it to
 * IEventService.
 */
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IEmergencyService : IEventService
    {
        Task<bool> FireEmergency(bool isTest, long startTimestamp, bool isRestore = false);

        Task RepeatEmergency();
    }
}
