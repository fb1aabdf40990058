/*
 * Declares asynchronous lifecheck control: normal and disconnect runs that take a TimeSpan
 * interval, restore, countdown reset, cancel and remote countdown abort, each reporting a bool,
 * plus a synchronous check for an unfinished lifecheck.
 */
using System;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface ILifecheckManager
    {
        Task<bool> RunLifecheck(TimeSpan interval);

        Task<bool> RunDisconnectLifecheck(TimeSpan interval);

        Task<bool> RestoreLifecheck();

        Task<bool> ResetLifecheckCountdown();

        Task<bool> CancelEvent();

        Task<bool> AbortRemoteLifecheckCountdown();

        void CheckNotFinishedLifecheck();
    }
}
