/*
 * Fills the profile page's language and region pickers from its view model and binds label taps to
 * view model commands. When the binding context changes, the language items are rebuilt at once,
 * while the region items are rebuilt later through a callback handed to the view model for when
 * its countries arrive. The region choice goes back to the view model only when that picker loses
 * focus, not on each selection change.
 */
using System;
using System.Collections.Generic;

using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Utilities;
using VALSAFEN.Mobile.Common.ViewModels;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XLabs.Ioc;
using VALSAFEN.Mobile.Common.UI.Controls;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public partial class ProfileView : BaseView<ProfileViewModel>
    {
        public ProfileView()
        {
            InitializeComponent();
            // Runs on every binding context change, so the picker items and tap recognizers are
            // replaced each time a new view model is set.
            BindingContextChanged += (sender,e) =>
            {
                ProfileViewModel profileViewModel = this.ViewModel;

                //Languages
                this._pickerLanguage.PickerControl.Items.Clear();
                // Only the dictionary keys are shown, in enumeration order, so
                // SelectedLanguageIndex must be a position in that same order.
                foreach (KeyValuePair<String, String> item in this.ViewModel.Languages)
                {
                    this._pickerLanguage.PickerControl.Items.Add(item.Key);
                }
                this._pickerLanguage.PickerControl.SelectedIndex = this.ViewModel.SelectedLanguageIndex;

                //Regions
                profileViewModel.RegionsLoaded = () =>
                {
                    // With no countries, the region picker keeps whatever items it already had.
                    if (profileViewModel.Countries != null)
                    {
                        // The index is read before clearing and written back after, so the view
                        // model keeps its selection across the clear.
                        int selectedCountryIndex = profileViewModel.SelectedCountryIndex;
                        this._pickerRegion.Items.Clear();

                        profileViewModel.SelectedCountryIndex = selectedCountryIndex;

                        profileViewModel.Countries.ForEach(item => this._pickerRegion.Items.Add(item.Name));

                        // Picker positions match list positions in Countries, so the same index
                        // selects the same country in both.
                        this._pickerRegion.SelectedIndex = profileViewModel.SelectedCountryIndex;
                    }
                };

                //GroupSize
                _labelGroupSize.GestureRecognizers.Clear();
                _labelGroupSize.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = this.ViewModel.ShowGroupSizePickerCommand
                });

                //GroupProfile.
                _labelProfileId.GestureRecognizers.Clear();
                _labelProfileId.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = this.ViewModel.ShowGroupProfileCommand
                });
            };
            _pickerRegion.Unfocused += onRegionPickerUnfocused;

        }

        /// <summary>
        /// The null check covers the picker losing focus before any view model is bound.
        /// </summary>
        void onRegionPickerUnfocused(object sender, EventArgs e)
        {
            if(this.ViewModel != null)
            {
                ViewModel.SelectedCountryIndex = this._pickerRegion.SelectedIndex;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Toolbar items are cleared on every appearance, so this page shows none.
            ToolbarItems.Clear();
        }

    }
}
