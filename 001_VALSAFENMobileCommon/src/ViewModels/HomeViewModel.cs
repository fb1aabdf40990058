using VALSAFEN.Mobile.Common.Properties;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The home page: the tabs of emergency, lifecheck and tracking (and the alarm list).
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        public string Title => Resources.HomeTitle;
    }
}
