/*
 * Side menu of a Xamarin.Forms drawer layout that owns the detail NavigationPage and keeps a
 * single HomeView at the bottom of its stack. State machine listeners and MessagingCenter messages
 * for alarm, pre-alarm, man-down and lifecheck events switch HomeView to the matching tab on the
 * main thread, then pop the stack back to it. Menu button handlers raise OnItemSelected and then
 * push a page. Every navigation step dereferences _navigationPage, so SetNavigationPage must have
 * run before any queued move or menu tap executes. After each push or pop, the drawer gesture and
 * swipe paging are re-enabled only when HomeView is on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Settings;
using VALSAFEN.Mobile.Common.ViewModels;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Mvvm;
using Device = Xamarin.Forms.Device;
using Page = Xamarin.Forms.Page;
using ScrolledEventArgs = Xamarin.Forms.ScrolledEventArgs;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuView : BaseView<MenuViewModel>
	{
		/// <summary>
		/// Set by the constructor, so it refers to the most recently constructed menu.
		/// </summary>
		public static MenuView Instance { get; private set; }

		private readonly HomeView _homePage;
		private readonly Page _settingsPage;
		private readonly Page _aboutPage;
		private readonly Page _qrScannerPage;
		private NavigationPage _navigationPage;

		public MenuView()
		{
			this.InitializeComponent();

			Instance = this;

			// These four pages are built once and reused on every visit, unlike the message and
			// profile pages, which are built fresh each time.
			_homePage = (HomeView)ViewFactory.CreatePage<HomeViewModel, HomeView>();
			_settingsPage = (Page)ViewFactory.CreatePage<SettingsViewModel, SettingsView>();
			_aboutPage = (Page)ViewFactory.CreatePage<AboutViewModel, AboutView>();
			_qrScannerPage = (Page)ViewFactory.CreatePage<QrScanningViewModel, QrScannerView>();

			StateMachine.Manager.AddListener(StateKind.PreAlarm, MoveToEmergencyPage, false);
			StateMachine.Manager.AddListener(StateKind.Lifecheck, moveToLifecheckPage, false);
			StateMachine.Manager.AddListener(StateKind.Alarming, MoveToEmergencyPage, false);
			// The Emergency state carries a tuple; only a ManDownPreAlarm event kind leads to the
			// emergency page (see mandownPrealarmStarted).
			StateMachine.Manager.AddListener<Tuple<EventKind, int>>(StateKind.Emergency, mandownPrealarmStarted, false);

			//Sender kan ikke tilgåes i android
			MessagingCenter.Subscribe<Tuple<EventKind, int>>(this, "CountdownStarted", e =>
			{
				// Countdowns for other event kinds are ignored here.
				if (e.Item1 == EventKind.ValsafenEvent)
				{
					MoveToEmergencyPage();
				}
			});
			MessagingCenter.Subscribe<object>(this, "OnPreAlarmStarted", _ => { MoveToEmergencyPage(); });
			MessagingCenter.Subscribe<object>(this, EmergencyViewModel.ProfileChangeMessage, async _ => await navigateTo((Page)ViewFactory.CreatePage<ProfileViewModel, ProfileView>()));

			// Scrolling the menu clears any button left in its pressed state.
			_scrollView.Scrolled += onScrolled;

			// Only queues the move on the main thread; it needs _navigationPage to be set by the
			// time the queued work runs.
			MoveToEmergencyPage();
		}

		private void mandownPrealarmStarted(Tuple<EventKind, int> tuple)
		{
			if (tuple.Item1 == EventKind.ManDownPreAlarm)
			{
				MoveToEmergencyPage();
			}
		}

		public void MoveToEmergencyPage()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// The loop pops one page per pass until HomeView is current, e.g. a stack of Home,
				// Settings, PdfReader takes two pops.
				_homePage?.MoveToEmergencyPage();

				// Pop all other pages before moving to page
				while (_navigationPage.CurrentPage != _homePage)
				{
					await _navigationPage.PopAsync();
				}
			});
		}

		public void MoveToAlarmPage()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				_homePage?.MoveToAlarmPage();

				// Pop all other pages before moving to page
				while (_navigationPage.CurrentPage != _homePage)
				{
					await _navigationPage.PopAsync();
				}
			});
		}

		private void moveToLifecheckPage()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				_homePage?.MoveToLifecheckPage();

				// Pop all other pages before moving to page
				while (_navigationPage.CurrentPage != _homePage)
				{
					await _navigationPage.PopAsync();
				}
			});
		}

		public void ShowDetail(int alarmId)
		{
			_homePage.ShowDetails(alarmId);
		}

		#region Events
		/// <summary>
		/// Every menu handler invokes this before pushing its page; the close handler invokes it
		/// after running the close command.
		/// </summary>
		public Action OnItemSelected { get; set; }

		public async void SetNavigationPage(NavigationPage naviPage)
		{
			_navigationPage = naviPage;
			// Both events re-check gestures, so returning to HomeView restores drawer and swipe
			// gestures.
			_navigationPage.Popped += onNavigated;
			_navigationPage.Pushed += onNavigated;
			_navigationPage.Title = _homePage.Title;
			// HomeView becomes the root that the move methods pop back to.
			await _navigationPage.PushAsync(_homePage);
		}

		private void onNavigated(object sender, NavigationEventArgs e)
		{
			if (App.Instance.RootPage != null && _navigationPage != null)
			{
				TryEnableGesture();
			}
		}

		/// <summary>
		/// Nothing here restores these; TryEnableGesture does, after the next push or pop that
		/// leaves HomeView current.
		/// </summary>
		public void DisableGesture()
		{
			App.Instance.RootPage.IsGestureEnabled = false;
			_homePage.On<Android>().DisableSwipePaging();
		}

		public void TryEnableGesture()
		{
			var detail = App.Instance.RootPage.Detail as NavigationPage;
			if (detail != null)
			{
				var homeView = detail.CurrentPage as HomeView;
				if (homeView != null)
				{
					homeView.On<Android>().EnableSwipePaging();
					App.Instance.RootPage.IsGestureEnabled = true;
				}
			}
		}

		public void onHomeClicked(object sender, EventArgs args)
		{
			OnItemSelected?.Invoke();
		}

		public void onCloseClicked(object sender, EventArgs args)
		{
			ViewModel?.CloseAppCommand?.Execute(null);
			OnItemSelected?.Invoke();
		}

		public async void onSettingsClicked(object sender, EventArgs args)
		{
			OnItemSelected?.Invoke();
			await navigateTo(_settingsPage);
		}

		public async void onAboutClicked(object sender, EventArgs args)
		{
			OnItemSelected?.Invoke();
			await navigateTo(_aboutPage);
		}

		public async void onQrClicked(object sender, EventArgs args)
		{
			OnItemSelected?.Invoke();
			await navigateTo(_qrScannerPage);
		}

        public async void onMessageClicked(object sender, EventArgs args)
        {
            OnItemSelected?.Invoke();
            Page page = (Page)ViewFactory.CreatePage<MessageViewModel, MessageView>();
            await navigateTo(page);
        }

		private void onPresentedChanged(object sender, EventArgs e)
		{
			ViewModel.OnViewAppearing();
		}

		private IList<TapButton> getButtons(ScrollView view)
		{
			// Depends on the XAML layout: the ScrollView content is a Grid whose second child is
			// the StackLayout holding the TapButtons.
			return ((view.Content as Grid).Children[1] as StackLayout).Children.Where(x => x is TapButton).Cast<TapButton>().ToList();
		}

		private void onScrolled(object sender, ScrolledEventArgs e)
		{
			var view = sender as ScrollView;
			foreach (var button in getButtons(view).Where(x => x.IsPressed))
			{
				button.IsPressed = false;
			}
		}
		#endregion Events

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Clears any toolbar items each time the menu appears.
			ToolbarItems.Clear();
		}

		#region Helper methods
		private async System.Threading.Tasks.Task navigateTo(Page page)
		{
			// The title is set before the push so the bar shows the new page's title.
			_navigationPage.Title = page.Title;
			await _navigationPage.PushAsync(page);
		}

		private async void onHelpClicked(object sender, EventArgs e)
		{
			OnItemSelected?.Invoke();
			var pdfPage = ViewFactory.CreatePage<PdfReaderViewModel, PdfReaderView>() as PdfReaderView;
			(pdfPage.BindingContext as PdfReaderViewModel).Init(Properties.Resources.InstructionManualUrl, Properties.Resources.Help);
			await _navigationPage.PushAsync(pdfPage);
		}
		#endregion Helper methods
	}
}
