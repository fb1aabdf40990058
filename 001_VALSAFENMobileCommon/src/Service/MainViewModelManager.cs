using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Tracks whether the main page is shown; going back is not allowed while an alarm is fired.
    /// </summary>
    public class MainViewModelManager : IMainViewModelManager
    {
        public bool IsAppearing { get; private set; }

        public bool CanGoBack => !EventHelper.IsFired;

        public void Appearing()
        {
            IsAppearing = true;
        }

        public void Disappearing()
        {
            IsAppearing = false;
        }
    }
}
