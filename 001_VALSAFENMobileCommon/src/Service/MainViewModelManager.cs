using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Going back is not allowed while an alarm is fired.
    /// </summary>
    public class MainViewModelManager : IMainViewModelManager
    {
        public bool CanGoBack => !EventHelper.IsFired;

        public void Appearing()
        {
        }

        public void Disappearing()
        {
        }
    }
}
