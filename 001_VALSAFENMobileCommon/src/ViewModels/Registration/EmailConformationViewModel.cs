using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Registration
{
    /// <summary>
    /// The e-mail validation: the resolver mails a code to the address, and the code typed in (or a
    /// status check) confirms it; a confirmed address goes on to the registration form, filled with
    /// what the resolver knows of it. A wrong code is cleared; cancel goes back to the address.
    /// </summary>
    public class EmailConformationViewModel : BaseViewModel
    {
        private const string _Tag = nameof(EmailConformationViewModel);

        private readonly EmailProxy _emailProxy;
        private bool _isWaitingForValidation;
        private string _email;
        private string _code;
        private bool _isEmailValid = true;

        public EmailConformationViewModel(EmailProxy emailProxy)
        {
            _emailProxy = emailProxy;

            SendValidationCodeCommand = new Command(async () => await check(() => _emailProxy.SendValidationCode(Email)));
            ValidateCommand = new Command(async () =>
            {
                if (!await check(() => _emailProxy.ValidateCode(Email, Code)))
                {
                    Code = string.Empty;
                }
            });
            CheckStatusCommand = new Command(async () => await check(() => _emailProxy.CheckStatus(Email)));
            CancelCommand = new Command(() =>
            {
                Code = string.Empty;
                IsWaitingForValidation = false;
            });
        }

        /// <summary>
        /// True once a code is sent: the code form shows instead of the address form.
        /// </summary>
        public bool IsWaitingForValidation
        {
            get => _isWaitingForValidation;
            set => setField(ref _isWaitingForValidation, value);
        }

        public string Email
        {
            get => _email;
            set => setField(ref _email, value);
        }

        public string Code
        {
            get => _code;
            set => setField(ref _code, value);
        }

        /// <summary>
        /// Set by the view's e-mail validator.
        /// </summary>
        public bool IsEmailValid
        {
            get => _isEmailValid;
            set => setField(ref _isEmailValid, value);
        }

        public bool IsSendValidationCodeCommandEnabled => IsEmailValid && !string.IsNullOrWhiteSpace(Email);

        public bool IsValidateCommandEnabled => !string.IsNullOrWhiteSpace(Code);

        public ICommand SendValidationCodeCommand { get; }

        public ICommand ValidateCommand { get; }

        public ICommand CheckStatusCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Asks the resolver: Waiting shows the code form, Valid opens the registration form.
        /// </summary>
        /// <returns>Whether the address is confirmed.</returns>
        private async Task<bool> check(Func<Task<EmailResponse>> ask)
        {
            if (IsBusy || string.IsNullOrWhiteSpace(Email))
            {
                return false;
            }

            IsBusy = true;
            var response = await ask();
            IsBusy = false;

            if (response.Status == EmailValidationStatus.Valid)
            {
                (Application.Current as IApplication)?.ShowRegistrationContent(response.User ?? new UserResponseDto { Email = Email });
                return true;
            }

            if (response.Status == EmailValidationStatus.Waiting)
            {
                IsWaitingForValidation = true;
            }
            else
            {
                Lo.Warn(_Tag, "e-mail validation failed for {0}", Email);
            }

            return false;
        }

        private void setField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetProperty(ref field, value, propertyName))
            {
                NotifyPropertyChanged(nameof(IsSendValidationCodeCommandEnabled));
                NotifyPropertyChanged(nameof(IsValidateCommandEnabled));
            }
        }
    }
}
