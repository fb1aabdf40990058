using XLabs.Platform.Services;

namespace VALSAFEN.Mobile.Common.UI.Helpers
{
    /// <summary>
    /// The navigation of the page shown in the app's frame, as App registers it.
    /// </summary>
    public static class NavigationHelper
    {
        public static INavigationService GetNavigation => Ioc.Resolve<INavigationService>();
    }
}
