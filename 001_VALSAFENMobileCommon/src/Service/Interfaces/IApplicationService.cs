/*
 * Prepares closing, closes the app (optionally flagged manual), or shows it.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IApplicationService
    {
        void PrepareClosing();
        void CloseApp(bool manual = false);
        void ShowApp();
    }
}
