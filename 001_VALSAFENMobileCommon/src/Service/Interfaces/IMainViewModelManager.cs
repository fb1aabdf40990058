/*
 * Receives main page appearing and disappearing calls and reports CanGoBack.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IMainViewModelManager
    {
        void Appearing();
        void Disappearing();
        bool CanGoBack { get; }
    }
}
