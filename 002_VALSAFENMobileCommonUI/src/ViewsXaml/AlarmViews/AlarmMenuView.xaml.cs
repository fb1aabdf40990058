using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.AlarmViews
{
    /// <summary>
    /// The side menu of the alarm-only layout: the alarm list is the home page of its navigation page;
    /// its settings (profile and alarm settings), messages and about are pushed over it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmMenuView : BaseView<AlarmMenuViewModel>
    {
        private readonly Page _alarmsPage;
        private NavigationPage _navigationPage;

        public AlarmMenuView()
        {
            InitializeComponent();
            _alarmsPage = (Page)ViewFactory.CreatePage<AlarmsViewModel, AlarmsView>();
        }

        /// <summary>
        /// Run when an entry is picked (App closes the flyout).
        /// </summary>
        public Action OnItemSelected { get; set; }

        public async void SetNavigationPage(NavigationPage navigationPage)
        {
            _navigationPage = navigationPage;
            await _navigationPage.PushAsync(_alarmsPage);
        }

        private void onItemClicked(object sender, EventArgs e)
        {
            OnItemSelected?.Invoke();
        }

        private async void onAlarmsClicked(object sender, EventArgs e)
        {
            OnItemSelected?.Invoke();
            await _navigationPage.PopToRootAsync();
        }

        private async void onSettingsClicked(object sender, EventArgs e)
        {
            await navigateTo((Page)ViewFactory.CreatePage<SimpleSettingsViewModel, SimpleSettingsView>());
        }

        private async void onMessageClicked(object sender, EventArgs e)
        {
            await navigateTo((Page)ViewFactory.CreatePage<MessageViewModel, MessageView>());
        }

        private async void onAboutClicked(object sender, EventArgs e)
        {
            await navigateTo((Page)ViewFactory.CreatePage<AboutViewModel, AboutView>());
        }

        private async Task navigateTo(Page page)
        {
            OnItemSelected?.Invoke();
            await _navigationPage.PushAsync(page);
        }
    }
}
