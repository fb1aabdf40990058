using System.Windows.Input;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Introductions
{
    /// <summary>
    /// The last introduction slide: its button leaves the introduction for the registration, which
    /// starts with the e-mail validation.
    /// </summary>
    public class Introduction2ViewModel : BaseViewModel
    {
        public Introduction2ViewModel()
        {
            OpenRegistrationCommand = new Command(() => (Application.Current as IApplication)?.ShowValidationContent());
        }

        public ICommand OpenRegistrationCommand { get; }
    }
}
