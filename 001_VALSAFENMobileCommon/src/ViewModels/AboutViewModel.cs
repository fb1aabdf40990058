using System.Windows.Input;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;
using XLabs.Platform.Services;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The about screen: product, version and copyright of the build; a double tap on the web
    /// address opens the local log.
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        private readonly IApplicationInfoService _applicationInfoService;

        public AboutViewModel(IApplicationInfoService applicationInfoService)
        {
            _applicationInfoService = applicationInfoService;
            OpenLogViewCommand = new Command(async () => await Ioc.Resolve<INavigationService>().NavigateTo<LogViewModel>());
        }

        public ICommand OpenLogViewCommand { get; }

        public string ProductName => _applicationInfoService.GetProductName();

        public string Version => _applicationInfoService.GetVersion();

        public string Copyright => _applicationInfoService.GetCopyright();
    }
}
