using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The terms of use: the company's web, mail and phone links open in the phone's apps, and
    /// agreeing goes on to the registration (the e-mail validation).
    /// </summary>
    public class AgreementViewModel : BaseViewModel
    {
        private readonly IPlatformFeatureService _platformFeatureService;

        public AgreementViewModel(IPlatformFeatureService platformFeatureService)
        {
            _platformFeatureService = platformFeatureService;

            HyperlinkCommand = new Command<string>(openLink);
            RegisterUserCommand = new Command(() => (Application.Current as IApplication)?.ShowValidationContent());
        }

        /// <summary>
        /// The parameter is a web address, an e-mail address or a phone number.
        /// </summary>
        public ICommand HyperlinkCommand { get; }

        public ICommand RegisterUserCommand { get; }

        private void openLink(string link)
        {
            if (link.Contains("@"))
            {
                _platformFeatureService.Email(link);
            }
            else
            {
                _platformFeatureService.Browse(Uri.IsWellFormedUriString(link, UriKind.Absolute) ? link : "tel:" + link.Replace(" ", string.Empty));
            }
        }
    }
}
