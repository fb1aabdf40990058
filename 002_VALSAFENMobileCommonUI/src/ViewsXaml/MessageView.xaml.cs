/*
 * Code-behind for a message list page. Tapping a message asks the view model to open its detail
 * view. When a row near the end of the loaded messages appears and more messages exist, a load
 * button is shown and slides into place. A refresh raised by the view model hides the button
 * again.
 */
using System;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public partial class MessageView : BaseView<MessageViewModel>
    {
        private bool _isVisible;
        /// <summary>
        /// Downward offset given to the hidden button; it is static, so a change affects every
        /// MessageView.
        /// </summary>
        public static double ButtonTranslationY = 50;
        public MessageView()
        {
            InitializeComponent();
            BindingContextChanged += bindingContextChanged;
        }

        private void bindingContextChanged(object sender, EventArgs e)
        {
            if (BindingContext is MessageViewModel viewModel)
            {
                viewModel.OnRefresh += (o, args) =>
                {
                    if (_loadButton.IsVisible)
                    {
                        hideButton();
                    }
                };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ToolbarItems.Clear();
        }

        private void _listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is MessageItemViewModel messageItem)
            {
                ViewModel.OpenDetailView(messageItem);
            }
        }

        private void _listView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (!(e.Item is MessageItemViewModel))
            {
                return;
            }

            // Example: with CurrentCount 20 and 35 messages in AllMessages, rows with index 17 or
            // higher show the button; once CurrentCount reaches 35, it no longer appears.
            if (e.ItemIndex >= ViewModel.CurrentCount - 3 &&
                ViewModel.CurrentCount < ViewModel.AllMessages.Count)
            {
                _isVisible = true;
                showButton();
            }
        }
        async private void showButton()
        {
            if (!_loadButton.IsVisible)
            {
                _loadButton.IsVisible = true;
                _loadButton.TranslateTo(0, 0);
            }
        }

        async private void hideButton()
        {
            if (_loadButton.IsVisible)
            {
                // Pushing the button down before hiding it lets the next TranslateTo(0, 0) in
                // showButton slide it back up.
                _loadButton.TranslationY = ButtonTranslationY;
                _loadButton.IsVisible = false;
            }
        }
    }
}
