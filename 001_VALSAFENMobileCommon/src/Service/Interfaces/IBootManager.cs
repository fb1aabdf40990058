/*
 * Turns app autostart on or off.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IBootManager
    {
        void EnableAutostart();
        void DisableAutostart();
    }
}
