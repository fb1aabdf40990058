/*
 * Runs a mode check with Check and ends it with StopCkecking.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IApplicationModeCheckHandler
    {
        void Check();
        void StopCkecking();
    }
}
