/*
 * Settings page that releases any pressed tap buttons once its scroll view scrolls. The scroll
 * handler finds the buttons through a fixed layout path and resets their pressed state.
 */
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleSettingsView : BaseView<SimpleSettingsViewModel>
    {
        public SimpleSettingsView()
        {
            this.InitializeComponent();
            // Subscribed after InitializeComponent, because _scrollView exists only once the XAML
            // has loaded.
            this._scrollView.Scrolled += this.onScrolled;
        }

        private IList<TapButton> getButtons(ScrollView view)
        {
            var buttons = new List<TapButton>();
            if (view == null)
            {
                return buttons;
            }
            // Expects the scroll content to be a Grid whose third child (index 2) is the
            // StackLayout holding the buttons. A Grid with fewer than three children gives an
            // empty list.
            var content = (Grid)view.Content;
            if (content == null || content.Children == null || content.Children.Count < 3)
            {
                return buttons;
            }
            var stacklayout = (StackLayout)content.Children[2];
            if (stacklayout == null || stacklayout.Children == null)
            {
                return buttons;
            }
            buttons = stacklayout.Children.Where(x => x is TapButton).Cast<TapButton>().ToList();
            return buttons;
        }

        private void onScrolled(object sender, ScrolledEventArgs e)
        {
            // Resets only buttons that are still pressed, so a button held while scrolling does
            // not stay shown as pressed.
            foreach (var button in getButtons((ScrollView)sender).Where(x => x.IsPressed))
            {
                button.IsPressed = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared on every appearance, so the page always shows an empty toolbar.
            ToolbarItems.Clear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
