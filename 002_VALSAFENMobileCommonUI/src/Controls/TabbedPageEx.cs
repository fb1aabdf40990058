using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Tabbed page that keeps the view model it shows and whether its tab bar is shown.
    /// </summary>
    public class TabbedPageEx : TabbedPage
    {
        public static readonly BindableProperty IsTabBarVisibleProperty =
            BindableProperty.Create(nameof(IsTabBarVisible), typeof(bool), typeof(TabbedPageEx), true);

        public ViewModel ViewModel { get; set; }

        /// <summary>
        /// Shown or hidden by the platform renderer.
        /// </summary>
        public bool IsTabBarVisible
        {
            get => (bool)GetValue(IsTabBarVisibleProperty);
            set => SetValue(IsTabBarVisibleProperty, value);
        }

        public void AddChildren(params Page[] pages)
        {
            foreach (var page in pages)
            {
                Children.Add(page);
            }
        }

        /// <summary>
        /// Called when a tab was shown or hidden: the tab bar follows.
        /// </summary>
        public void VisibilityChange(bool isVisible)
        {
            IsTabBarVisible = isVisible;
        }
    }
}
