using System;
using System.Linq.Expressions;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Introductions
{
    public class StartupViewModel : BaseViewModel
    {
        private readonly IAuthService _authService;

        public bool IsUserFormVisible { get; set; }

        public StartupViewModel(IAuthService authService)
        {
            _authService = authService;
        }

        /// <summary>
        /// async void, so a registration check that fails (e.g. an answer that is no resolver's)
        /// counts as not registered here. Registered users go straight to the main content;
        /// everyone else gets the sign-up form.
        /// </summary>
        public override async void OnViewAppearing()
        {
            base.OnViewAppearing();

            var isRegistered = false;
            try
            {
                isRegistered = await _authService.IsUserRegistered(true);
            }
            catch (Exception)
            {
            }

            if (isRegistered)
            {
                navigateToMainContent();
            }
            else
            {
                // in unregistered stage start application state
                // machine in inactive mode
                StateMachine.Manager.ChangeApplicationModeState()
                    .To(Enums.ApplicationMode.Inactive, false);

                IsUserFormVisible = true;
                // The auto-property raises no change event itself, so the binding only sees the
                // form after this call.
                NotifyPropertyChanged(() => IsUserFormVisible);
            }
        }

        private void navigateToMainContent()
        {
            // Navigation happens only when the running application implements IApplication;
            // otherwise nothing happens.
            if (Application.Current is IApplication app)
            {
                app.ShowMainContent();
            }
        }
    }
}
