/*
 * Implements the status bar service. A set of problem keys decides which texts appear as toolbar
 * items, and the status bar items come from whichever view model the current tab shows. Problems
 * are added or removed only through set, which redraws, and optionally plays a sound, only when
 * the set really changed. Until UpdateToolbarItems hands over a toolbar list, problem changes are
 * only remembered; that call draws them. Changes to the button problems also raise
 * OnBluetoothButtonsRefresh for listeners.
 */
using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;
using XLabs.Platform.Services;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The status bar above the tabs: the problems shown (no connection, no server URL, locked,
    /// unknown error, alarm not sent, demo mode, button lost or reconnecting) and the items of the
    /// view model shown in the current tab.
    /// </summary>
    public class StatusBarViewModel : BaseViewModel, IStatusBarService
    {
        /// <summary>
        /// Each constant holds its own name, and that name is also the resource key for the text
        /// shown, so renaming a constant needs the matching resource renamed too.
        /// </summary>
        public const string ConnectionProblem = nameof(ConnectionProblem);
        public const string EmptyUrlProblem = nameof(EmptyUrlProblem);
        public const string ForbiddenState = nameof(ForbiddenState);
        public const string UnknownProblem = nameof(UnknownProblem);
        public const string AlarmNotSentProblem = nameof(AlarmNotSentProblem);
        public const string DemoMode = nameof(DemoMode);
        public const string ButtonNotConnectedProblem = nameof(ButtonNotConnectedProblem);
        public const string ButtonReconnection = nameof(ButtonReconnection);

        private readonly ISoundPlayerBuilder _soundPlayerBuilder;
        /// <summary>
        /// A set, so showing a problem that is already shown changes nothing. Toolbar items are
        /// added in the set's enumeration order.
        /// </summary>
        private readonly HashSet<string> _problems = new HashSet<string>();

        public StatusBarViewModel(ISoundPlayerBuilder soundPlayerBuilder)
        {
            _soundPlayerBuilder = soundPlayerBuilder;
        }

        public event Action OnBluetoothButtonsRefresh;

        public event Action OnRescuePlanShow;

        public event Action OnProtocolRefresh;

        /// <summary>
        /// Starts as an empty list, so bindings never see null before the first refresh.
        /// </summary>
        public List<StatusBarItem> Items { get; private set; } = new List<StatusBarItem>();

        /// <summary>
        /// Null until UpdateToolbarItems is called. showProblems clears and fills the very list the
        /// page handed over.
        /// </summary>
        public IList<ToolbarItem> ToolbarItems { get; private set; }

        public void ShowBaseStatusBarItems()
        {
            setItems(new List<StatusBarItem>());
        }

        public void CleanStatusBarItems()
        {
            setItems(new List<StatusBarItem>());
        }

        /// <summary>
        /// The set is cleared before the redraw, so all problem items vanish at once and no sound
        /// plays; the status bar items are then emptied as well.
        /// </summary>
        public void CleanStatusBar()
        {
            _problems.Clear();
            showProblems();
            CleanStatusBarItems();
        }

        public void CleanForbiddenState() => set(ForbiddenState, false);

        public void ShowConnectionProblems() => set(ConnectionProblem, true);

        public void HideConnectionProblems() => set(ConnectionProblem, false);

        public void ShowEmptyUrlProblems() => set(EmptyUrlProblem, true);

        public void HideEmptyUrlProblems() => set(EmptyUrlProblem, false);

        public void ShowForbiddenState() => set(ForbiddenState, true);

        public void ShowUnknownProblems() => set(UnknownProblem, true);

        public void ShowAlarmNotSentProblems() => set(AlarmNotSentProblem, true);

        public void HideAlarmNotSentProblems() => set(AlarmNotSentProblem, false);

        public void StartDemoMode() => set(DemoMode, true);

        public void StopDemoMode() => set(DemoMode, false);

        public void StatusBarRefresh(IViewModelStatusBar viewModel)
        {
            // A null view model, or one that returns null, gives an empty list, so Items is never
            // set to null.
            setItems(viewModel?.GetStatusBarItems() ?? new List<StatusBarItem>());
        }

        public void StatusBarRefreshForTabRelated(IViewModelStatusBar viewModel)
        {
            StatusBarRefresh(viewModel);
        }

        /// <summary>
        /// Raises the refresh event even when the problem was not shown, whereas set skips the
        /// toolbar redraw when nothing changed.
        /// </summary>
        public void HideButtonNotConnectedProblem()
        {
            set(ButtonNotConnectedProblem, false);
            OnBluetoothButtonsRefresh?.Invoke();
        }

        public void ShowButtonNotConnectedProblem(bool isNeedSound = false)
        {
            set(ButtonNotConnectedProblem, true, isNeedSound);
            OnBluetoothButtonsRefresh?.Invoke();
        }

        public void ShowButtonReconnection(bool isNeedSound = false)
        {
            set(ButtonReconnection, true, isNeedSound);
            OnBluetoothButtonsRefresh?.Invoke();
        }

        public void HideButtonReconnection()
        {
            set(ButtonReconnection, false);
            OnBluetoothButtonsRefresh?.Invoke();
        }

        public void UpdateToolbarItems(IList<ToolbarItem> toolbarItems)
        {
            ToolbarItems = toolbarItems;
            // Draws the problems collected so far into the new toolbar before notifying, so the
            // page shows them right away.
            showProblems();
            NotifyPropertyChanged(nameof(ToolbarItems));
        }

        /// <summary>
        /// Opens the beacon monitor on the current navigation.
        /// </summary>
        public void ShowBeaconScannerView()
        {
            // NavigateTo's result is not awaited; this method returns once navigation has started.
            Ioc.Resolve<INavigationService>().NavigateTo<BeaconMonitorViewModel>();
        }

        private void setItems(List<StatusBarItem> items)
        {
            Items = items;
            NotifyPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// The problems are the items of the page's toolbar that App hands over, each shown with its
        /// text of the same name in the app's resources.
        /// </summary>
        private void showProblems()
        {
            if (ToolbarItems == null)
            {
                return;
            }

            // Cleared and rebuilt from the set each time, so the toolbar always matches the set
            // exactly. A key missing from the resources gives an item with null text.
            ToolbarItems.Clear();
            foreach (var problem in _problems)
            {
                ToolbarItems.Add(new ToolbarItem { Text = Resources.ResourceManager.GetString(problem, Resources.Culture) });
            }
        }

        private void set(string problem, bool isShown, bool isNeedSound = false)
        {
            // HashSet.Add returns false when the key is already present, and Remove returns false
            // when it is absent. So isChanged is true only on a real change; two
            // ShowConnectionProblems calls in a row redraw once.
            var isChanged = isShown ? _problems.Add(problem) : _problems.Remove(problem);
            if (!isChanged)
            {
                return;
            }

            showProblems();

            if (isNeedSound)
            {
                // Reached only on a real change, so repeated calls with isNeedSound true play the
                // notification once.
                _soundPlayerBuilder.SetPlaySound(r => r.PlayCustomNotificationAudio()).SetAutoReleae(true).Build().Play();
            }
        }
    }
}
