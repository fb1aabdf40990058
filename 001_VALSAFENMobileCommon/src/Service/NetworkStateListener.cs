using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Hands the network state the platform and the error handlers report to the state machine,
    /// which keeps it, and shows a lost connection in the status bar unless that notice is
    /// discarded, until the network is connected again. One instance: ConfigCommon registers Instance itself.
    /// </summary>
    public class NetworkStateListener : INetworkStateListener
    {
        private static NetworkStateListener _instance;

        private bool _isNotificationDiscarded;

        private NetworkStateListener()
        {
        }

        public static NetworkStateListener Instance => _instance ?? (_instance = new NetworkStateListener());

        public NetworkState CurrentNetworkState => StateMachine.StateHolder.CurrentNetworkState;

        public void NetworkStateChanged(NetworkState state)
        {
            if (state == CurrentNetworkState)
            {
                return;
            }

            StateMachine.Manager.ChangeNetworkState().To(state);
            if (state == NetworkState.Disconnected && !_isNotificationDiscarded)
            {
                Ioc.Resolve<IStatusBarService>()?.ShowConnectionProblems();
            }
            else if (state == NetworkState.Connected)
            {
                Ioc.Resolve<IStatusBarService>()?.HideConnectionProblems();
            }
        }

        public void DiscardNotification()
        {
            _isNotificationDiscarded = true;
        }

        public void RestoreNotification()
        {
            _isNotificationDiscarded = false;
        }
    }
}
