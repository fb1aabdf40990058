// Stand-in for XLabs.Platform.Services and XLabs.Forms.Services (XLabs is not served by NuGet): navigation
// by view model, written from the app's calls.
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace XLabs.Platform.Services
{
    /// <summary>
    /// Navigates to the view paired with a view model.
    /// </summary>
    public interface INavigationService
    {
        Task NavigateTo<TViewModel>(bool animated = true) where TViewModel : class, IViewModel;
    }
}

namespace XLabs.Forms.Services
{
    using XLabs.Platform.Services;

    /// <summary>
    /// <see cref="INavigationService"/> that pushes the paired page onto the given navigation.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly INavigation _navigation;

        public NavigationService(INavigation navigation)
        {
            _navigation = navigation;
        }

        public Task NavigateTo<TViewModel>(bool animated = true) where TViewModel : class, IViewModel
        {
            return _navigation.PushAsync((Page)ViewFactory.CreatePage(typeof(TViewModel)), animated);
        }
    }
}
