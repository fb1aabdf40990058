/*
 * Declares a single parameterless Update call for the status notification.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IStatusNotificationManager
    {
        void Update();
    }
}
