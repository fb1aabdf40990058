using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels.Registration;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    /// <summary>
    /// Base page of the registration screens. It starts as a welcome page without navigation bar; the
    /// bar comes back (HideTriggerAction, through <see cref="Instance"/>) when the user form shows. The
    /// country picker gets the view model's countries once they are loaded.
    /// </summary>
    public class BaseRegistrationView<TViewModel> : BaseView<TViewModel> where TViewModel : ViewModel
    {
        /// <summary>
        /// The registration page of this kind that was shown last.
        /// </summary>
        public static BaseRegistrationView<TViewModel> Instance { get; private set; }

        /// <summary>
        /// The picker of the user's country (region) in the form.
        /// </summary>
        public RegionPicker PickerRegion { get; set; }

        /// <summary>
        /// Shows the page as the welcome page: without navigation bar until the user form shows.
        /// </summary>
        protected void InitWelcomeView()
        {
            Instance = this;
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContextChanged += (s, e) =>
            {
                if (BindingContext is SimpleRegistrationViewModel viewModel)
                {
                    viewModel.RegionsLoaded = () => fillRegions(viewModel);
                }
            };
        }

        /// <summary>
        /// The picker hands its index to the view model, so the chosen index is put back after the items.
        /// </summary>
        private void fillRegions(SimpleRegistrationViewModel viewModel)
        {
            var selectedIndex = viewModel.SelectedCountryIndex;
            PickerRegion.Items.Clear();
            viewModel.Countries.ForEach(c => PickerRegion.Items.Add(c.Name));
            PickerRegion.SelectedIndex = selectedIndex;
        }
    }
}
