/*
 * Builds the tabbed home screen from emergency, lifecheck and tracking pages, with an alarms page
 * in front only while the alarm manager enables it. A message subscription re-reads that setting
 * later and adds or removes the alarms tab on the main thread. The Move methods pop the home view
 * model's navigation stack to root before switching tabs. Tab changes refresh the status bar
 * through a shared service once construction is done, and a new binding context supplies the title
 * and ViewModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public class HomeView : TabbedPageEx
    {
        /// <summary>
        /// The pages are kept in fields so a tab can be selected or re-added later, even while it
        /// is not among the children.
        /// </summary>
        private Page _emergencyPage;
        private Page _alarmView;
        private Page _lifecheckPage;
        private readonly IStatusBarService _statusBarService;
        /// <summary>
        /// Stays false until the constructor finishes, so page changes raised while children are
        /// added skip the status bar refresh.
        /// </summary>
        private bool _isReady;

        public HomeView()
        {
            BindingContextChanged += onBindingContextChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                BarBackgroundColor = App.Instance.NavigationBarColor;
            }

            _emergencyPage = ViewFactory.CreatePage<EmergencyViewModel, EmergencyView>();
            _alarmView = ViewFactory.CreatePage<AlarmsViewModel, AlarmsView>();
            _lifecheckPage = ViewFactory.CreatePage<LifecheckViewModel, LifecheckView>();

            var children = new List<Page>
            {
                _emergencyPage,
                _lifecheckPage,
                ViewFactory.CreatePage<TrackingViewModel, TrackingView>()
            };

            var alarmManager = Ioc.Resolve<IAlarmManager>();
            _statusBarService = Ioc.Resolve<IStatusBarService>();


            if (alarmManager.IsAlarmViewEnabled)
            {
                // Index 0 puts alarms first: enabled gives Alarms, Emergency, Lifecheck, Tracking;
                // otherwise Emergency, Lifecheck, Tracking.
                children.Insert(0, _alarmView);
            }

            AddChildren(children.ToArray());
          
            // The message payload is ignored; the handler reads the current IsAlarmViewEnabled
            // from the alarm manager instead.
            MessagingCenter.Subscribe<XLabs.EventArgs<bool>>(this, "AlarmViewVisibilityChanged", e =>
            {
                alarmViewVisibilityChanged(alarmManager.IsAlarmViewEnabled);
            });

            _isReady = true;
        }

		public void ShowDetails(int alarmId)
		{
			// Nothing happens unless the alarms page's binding context is an AlarmsViewModel.
			var avm = _alarmView.BindingContext as AlarmsViewModel;
			
			if (avm != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Children.Contains(_alarmView))
						SelectedItem = _alarmView;
					// Details are requested even when the alarms tab is hidden and therefore not
					// selected.
					avm.ShowAlarmDetails(alarmId);
				});
			}
		}

        /// <summary>
        /// Invoked via messaging when the alarm view visibility has changed
        /// </summary>
        /// <param name="isMobileAlarmViewEnabled"></param>
        private void alarmViewVisibilityChanged(bool isMobileAlarmViewEnabled)
        {
            // Both checks test membership first, so repeated messages with the same value neither
            // duplicate nor re-remove the tab.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isMobileAlarmViewEnabled && !Children.Contains(_alarmView))
                {
                    Children.Insert(0, _alarmView);

                    VisibilityChange(true);
                }

                if (!isMobileAlarmViewEnabled && Children.Contains(_alarmView))
                {
                    Children.Remove(_alarmView);
                }
            });
        }

        /// <summary>
        /// As async void, callers cannot await this; the pop to root finishes before the tab
        /// changes, and without a HomeViewModel the tab switches without popping.
        /// </summary>
        public async void MoveToEmergencyPage()
        {
            var homeViewModel = this.BindingContext as HomeViewModel;
            if (homeViewModel != null)
            {
                await homeViewModel.Navigation.PopToRootAsync(true).ConfigureAwait(true);
            }

            CurrentPage = _emergencyPage;
        }

        public async void MoveToLifecheckPage()
        {
            var homeViewModel = this.BindingContext as HomeViewModel;
            if (homeViewModel != null)
            {
                await homeViewModel.Navigation.PopToRootAsync(true).ConfigureAwait(true);
            }

            CurrentPage = _lifecheckPage;
        }

        public async void MoveToAlarmPage()
        {
            var homeViewModel = this.BindingContext as HomeViewModel;
            if (homeViewModel != null)
            {
                await homeViewModel.Navigation.PopToRootAsync(true).ConfigureAwait(true);
            }
            
            // While the alarms tab is hidden the page is not among the children, and the tab stays.
            if (Children.Contains(_alarmView))
            {
                CurrentPage = _alarmView;
            }
        }

        /// <summary>
        /// Invoked when the binding context of the HomeView changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onBindingContextChanged(object sender, EventArgs e)
        {
            // Any other kind of binding context leaves Title and ViewModel unchanged.
            var homeViewModel = BindingContext as HomeViewModel;
            if (homeViewModel != null)
            {
                Title = homeViewModel.Title;

				ViewModel = homeViewModel;
            }
        }

        /// <summary>
        /// The feature bar's alarm count follows the portal's alarm list, also while another tab is
        /// shown (the alarms tab in front reads it itself when it appears).
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Skipped when the alarms tab is current, since that page loads its own list when it
            // appears.
            if (Children.Contains(_alarmView) && CurrentPage != _alarmView)
            {
                await ((AlarmsViewModel)_alarmView.BindingContext).LoadAlarms();
            }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            if (!_isReady)
            {
                return;
            }

            var page = CurrentPage;
            // Refresh happens only when the context is a BaseViewModel that also implements
            // IViewModelStatusBar.
            if (page != null && page.BindingContext is BaseViewModel)
            {
                var vm = page.BindingContext as IViewModelStatusBar;
                if (vm != null)
                {
                    _statusBarService.StatusBarRefreshForTabRelated(vm);
                }
            }
        }
    }
}
