/*
 * Extends IEventService with plain, remote and test lifecheck firing and a remote cancel. The
 * plain and remote fire calls take the start time and an optional restore flag and return a
 * LifecheckResult; the remote call also takes a countdown.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ILifecheckService : IEventService
    {
        Task<LifecheckResult> FireLifecheck(long lifecheckTimeStarted, bool isRestore = false);

        Task<LifecheckResult> FireRemoteLifecheck(long lifecheckTimeStarted, System.TimeSpan countdown, bool isRestore = false);

        Task<bool> FireTestLifecheck();

        Task CancelRemoteLifecheck();

        void StartAlarmtSound();
    }
}
