using System;
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// The events let views refresh the Bluetooth buttons, the rescue plan and the protocol.
    /// </summary>
    public interface IStatusBarService
    {
        event Action OnBluetoothButtonsRefresh;

        event Action OnRescuePlanShow;

        event Action OnProtocolRefresh;

        void ShowBaseStatusBarItems();

        /// <summary>
        /// Two separate clean-up calls: one for the status bar items, one for the whole status bar.
        /// </summary>
        void CleanStatusBarItems();

        void CleanStatusBar();

        void CleanForbiddenState();

        void ShowConnectionProblems();

        /// <summary>
        /// The connection is back: a server answered, or the network is connected again.
        /// </summary>
        void HideConnectionProblems();

        void ShowEmptyUrlProblems();

        /// <summary>
        /// The portal answered: the app has its server URL.
        /// </summary>
        void HideEmptyUrlProblems();

        void ShowForbiddenState();

        void ShowUnknownProblems();

        void ShowAlarmNotSentProblems();

        /// <summary>
        /// The events that were not sent have been sent.
        /// </summary>
        void HideAlarmNotSentProblems();

        void StartDemoMode();

        void StatusBarRefresh(IViewModelStatusBar viewModel);
        /// <summary>
        /// Refreshes the status bar for the view model of the selected tab.
        /// </summary>
        void StatusBarRefreshForTabRelated(IViewModelStatusBar viewModel);

        void StopDemoMode();

        void HideButtonNotConnectedProblem();

        /// <summary>
        /// Pass true to also play a sound when the problem is shown.
        /// </summary>
        void ShowButtonNotConnectedProblem(bool isNeedSound = false);

        void ShowButtonReconnection(bool isNeedSound = false);

        void HideButtonReconnection();

        void UpdateToolbarItems(IList<ToolbarItem> toolbarItems);

        void ShowBeaconScannerView();
    }
}
