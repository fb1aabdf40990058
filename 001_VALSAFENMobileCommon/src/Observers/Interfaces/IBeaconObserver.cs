/*
 * An IObserver whose continuous-scan flag is set through SetContinuousScan.
 */
namespace VALSAFEN.Mobile.Common.Observers.Interfaces
{
    public interface IBeaconObserver : IObserver
    {
        bool IsContinuousScan { get; }

        void SetContinuousScan(bool isContinuousScan);
    }
}
