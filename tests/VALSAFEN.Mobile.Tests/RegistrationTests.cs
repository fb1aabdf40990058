/*
 * Drives the sign-up flow through view models taken from Ioc, checking which page the App shows
 * and what reached the stub server, as listed in _app.Answered. Before each test, InitializeAsync
 * starts a fresh Global and sets Application.Current to a new App, so every fact begins
 * unregistered on its own page stack. DisposeAsync tears that Global down afterwards. Membership
 * in the Global collection keeps these tests from running in parallel with the other classes that
 * share the same static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.UI.ViewsXaml;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Introductions;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Introductions;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using Xamarin.Forms;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The way in: introduction, e-mail code, registration form and profile, through their view models
    /// resolved from the app's container as the view factory gets them, against stubs/Server; the app
    /// (what MainActivity loads) shows the page each asks for.
    /// </summary>
    [Collection("Global")]
    public class RegistrationTests : IAsyncLifetime
    {
        private Global _app;
        private App _pages;

        public async Task InitializeAsync()
        {
            _app = await Global.StartApp();
            // shown reads _pages.MainPage, so assigning both in one step makes the page a view
            // model opens the one the asserts see.
            Application.Current = _pages = new App();
        }

        public Task DisposeAsync() => _app.DisposeAsync().AsTask();

        /// <summary>
        /// Casts MainPage to NavigationPage, which throws once registration replaces MainPage with
        /// a FlyoutPage; the registration test therefore checks MainPage directly after that point.
        /// </summary>
        private Page shown => ((NavigationPage)_pages.MainPage).CurrentPage;

        [Fact]
        public void Introduction_and_agreement_lead_to_the_email_validation()
        {
            Ioc.Resolve<Introduction2ViewModel>().OpenRegistrationCommand.Execute(null);
            var validation = Assert.IsType<EmailConformationView>(shown);

            Ioc.Resolve<AgreementViewModel>().RegisterUserCommand.Execute(null);
            // The agreement opens the validation page again, as a new EmailConformationView
            // instance and not the one the introduction showed.
            Assert.NotSame(validation, Assert.IsType<EmailConformationView>(shown));
        }

        [Fact]
        public async Task Wrong_email_code_is_refused_and_the_right_one_fills_the_registration_form()
        {
            var email = Ioc.Resolve<EmailConformationViewModel>();
            email.Email = "anna.berg@example.org";
            // The sent code is read from console output, so the writer is swapped for a
            // StringWriter and the original is restored in finally, even if the wait times out.
            var console = Console.Out;
            var mail = new StringWriter();
            Console.SetOut(mail);
            try
            {
                email.SendValidationCodeCommand.Execute(null);
                await Global.Until(() => email.IsWaitingForValidation);
            }
            finally
            {
                Console.SetOut(console);
            }
            // Groups[1] holds the digits after "confirmation code: ". Without a match it is empty,
            // and the wrong-code step below then uses 111111.
            var code = Regex.Match(mail.ToString(), @"confirmation code: (\d+)").Groups[1].Value;

            // A code certain to be wrong: if the real one is 111111 the test sends 222222,
            // otherwise it sends 111111.
            email.Code = code == "111111" ? "222222" : "111111";
            email.ValidateCommand.Execute(null);
            await Global.Until(() => !email.IsValidateCommandEnabled);
            // Refused: StartupView is still shown and the view model still waits for a code.
            Assert.IsType<StartupView>(shown);
            Assert.True(email.IsWaitingForValidation);

            email.Code = code;
            email.ValidateCommand.Execute(null);
            await Global.Until(() => shown is RegistrationView);
            var form = ((RegistrationView)shown).ViewModel;
            Assert.Contains(shown.Descendants().OfType<Label>(), l => l.Text == "anna.berg@example.org");
            // Appearing makes the form load the user found for this address; the name,
            // organization and country asserted below come from that lookup.
            shown.SendAppearing();
            await Global.Until(() => form.IsUserFormVisible);
            Assert.Equal("Berg", form.LastName);
            Assert.Equal("Stadtwerke Nord", form.Organization);
            Assert.Equal(1, form.Countries[form.SelectedCountryIndex].ID);
        }

        [Fact]
        public async Task New_user_registers_once_the_required_fields_are_filled_and_gets_a_token_and_profile()
        {
            // The introduction starts the unregistered stage inactive.
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Inactive, false);
            var form = Ioc.Resolve<RegistrationViewModel>();
            // Gives the form the address the e-mail step would have found, without running that
            // step.
            form.UserFromDomainResolver = new UserResponseDto { Email = "tom.wagner@example.org" };
            form.OnViewAppearing();
            await Global.Until(() => form.IsUserFormVisible);
            form.FirstName = "Tom";
            form.LastName = "Wagner";
            form.PhoneNumber = "+4366400000009";
            form.SelectedCountryIndex = form.Countries.FindIndex(c => c.ID == 2);
            form.CanHandlePersonalData = true;

            // Everything but Organization is filled, so the command is disabled. Executing it
            // anyway must not post the user, which the Answered list confirms.
            Assert.False(form.SendCommand.CanExecute(null));
            form.SendCommand.Execute(null);
            Assert.DoesNotContain(_app.Answered, a => a.StartsWith("POST /portal/api/users"));

            form.Organization = "Bauhof Ost";
            Assert.True(form.SendCommand.CanExecute(null));
            // Tapped: on the main thread, where the app builds its main layout once the user is registered.
            await Device.InvokeOnMainThreadAsync(() => form.SendCommand.Execute(null));
            await Global.Until(() => _pages.MainPage is FlyoutPage { Flyout: MenuView });
            Assert.True(Ioc.Resolve<IAuthService>().IsAuthorized);
            // Registration switches the account's server base URL to the chosen country's
            // RegionUrl.
            Assert.Equal(form.Countries[form.SelectedCountryIndex].RegionUrl, Config.Account.ServerBaseUrl);
            Assert.Equal("Bauhof Ost", Config.Account.UserProfile.Organization);
            Assert.Equal("Wagner", Config.Account.UserProfile.LastName);
            // Read once the main thread has left ShowMainContent, which activates the app after showing the layout.
            Assert.Equal(ApplicationMode.Active, await Device.InvokeOnMainThreadAsync(() => StateMachine.StateHolder.CurrentApplicationMode));
        }

        [Fact]
        public async Task Profile_change_and_country_choice_reach_the_server_and_the_resolver()
        {
            // RegisterUser supplies an already registered user whose profile the following asserts
            // read.
            await _app.RegisterUser();
            var profile = Ioc.Resolve<ProfileViewModel>();
            profile.OnViewAppearing();
            await Global.Until(() => profile.Countries != null);
            Assert.Equal("Anna", profile.FirstName);
            Assert.Equal(0, profile.SelectedCountryIndex);
            // The bound label shows that the emergency screen's ProfileName follows a profile
            // change made elsewhere.
            var name = new Label { BindingContext = Ioc.Resolve<EmergencyViewModel>() };
            name.SetBinding(Label.TextProperty, nameof(EmergencyViewModel.ProfileName));

            profile.LastName = "Berg-Nord";
            profile.SendCommand.Execute(null);
            await Global.Until(() => Config.Account.UserProfile.LastName == "Berg-Nord");
            await Global.Until(() => name.Text == "Anna Berg-Nord");
            Assert.Equal("Berg-Nord", (await Ioc.Resolve<IAuthService>().GetProfile()).LastName);

            // Setting the index selects the country in Config.Account at once; the resolver log
            // call follows asynchronously, hence the polling.
            profile.SelectedCountryIndex = 1;
            Assert.Equal(profile.Countries[1].ID, Config.Account.SelectedCountry.ID);
            await Global.Until(() => _app.Answered.Contains("POST /resolver/log 200"));
        }
    }
}
