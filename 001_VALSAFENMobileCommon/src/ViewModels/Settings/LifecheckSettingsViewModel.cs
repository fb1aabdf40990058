using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// Lifecheck on disconnection: whether an inactive app that lost the network starts a
    /// lifecheck, also while charging, and the countdown it then runs.
    /// </summary>
    public class LifecheckSettingsViewModel : BaseSettingsViewModel
    {
        public LifecheckSettingsViewModel(IStatusBarService statusBarService) : base(statusBarService)
        {
        }

        /// <summary>
        /// Only a package that talks to the server notices a lost connection.
        /// </summary>
        public bool IsLifecheckOnDisconnectionEnabled => PackageModeHelper.IsConnected();

        public bool IsLifecheckOnDisconnection
        {
            get => StateMachine.StateHolder.CurrentLifecheckDisconnectMode == LifecheckDisconnectMode.On;
            set
            {
                StateMachine.Manager.ChangeLifecheckDisconnectMode().To(value ? LifecheckDisconnectMode.On : LifecheckDisconnectMode.Off);
                Changed();
            }
        }

        public bool IsLifecheckOnDisconnectionActiveInCharger
        {
            get => Config.Application.IsLifecheckOnDisconnectionActiveInCharger;
            set
            {
                Config.Application.IsLifecheckOnDisconnectionActiveInCharger = value;
                // The mode checks its conditions again with the new choice.
                var manager = StateMachine.Manager.ChangeLifecheckDisconnectMode();
                manager.To(StateMachine.StateHolder.CurrentLifecheckDisconnectMode, false);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Minutes of the disconnect lifecheck's countdown.
        /// </summary>
        public List<KeyValuePair<string, int>> LifecheckDurationOptions { get; } = TimeOptions(true, 15, 30, 60, 120);

        /// <summary>
        /// The chosen duration is sent to the server at once.
        /// </summary>
        public int LifecheckDurationIndex
        {
            get => IndexOf(LifecheckDurationOptions, Config.Application.LifecheckOnDisconnectionInterval);
            set
            {
                if (value >= 0 && value < LifecheckDurationOptions.Count && value != LifecheckDurationIndex)
                {
                    StateMachine.Manager.ChangeLifecheckDisconnectMode().SetLifecheckOnDisconnectionInterval(LifecheckDurationOptions[value].Value, true);
                    NotifyPropertyChanged();
                }
            }
        }
    }
}
