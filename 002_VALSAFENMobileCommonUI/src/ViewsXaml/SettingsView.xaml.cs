/*
 * Settings page that clears its toolbar each time it appears and, on every scroll, resets any tap
 * button still marked pressed, finding those buttons in the third child of the scroll view's root
 * grid.
 */
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : BaseView<SettingsViewModel>
    {
        public SettingsView ()
        {
            InitializeComponent ();

            _scrollView.Scrolled += (sender, e) =>
            {
                foreach (var button in GetButtons((ScrollView) sender).Where(x => x.IsPressed))
                    button.IsPressed = false;
            };
        }

        // Get buttons from scroll view
        private IList<TapButton> GetButtons(ScrollView view)
        {
            var buttons = new List<TapButton>();
            if (view == null)
                return buttons;
            // A hard cast, so Content of another type throws, while a null Content falls through
            // to the check below.
            var layout = (Grid)view.Content;
            // Index 2 is read next, so a grid with fewer than three children gives an empty list.
            if(layout?.Children == null || layout.Children.Count < 3)
                return buttons;
            var stack = (StackLayout)layout.Children[2];
            if(stack?.Children == null)
                return buttons;

            // Only direct TapButton children of the stack are collected; nested buttons are
            // missed.
            buttons = stack.Children.Where(x => x is TapButton).Cast<TapButton>().ToList();

            return buttons;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ToolbarItems.Clear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
