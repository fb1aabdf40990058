using System;
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// How the app keeps in touch with the server: the package mode, the status heartbeat's
    /// interval, the delay before a lost connection is reported and the time after which an
    /// inactive app becomes active again.
    /// </summary>
    public class ConnectivityViewModel : BaseSettingsViewModel
    {
        private readonly IStatusObserver _statusObserver;

        public ConnectivityViewModel(IStatusBarService statusBarService, IStatusObserver statusObserver) : base(statusBarService)
        {
            _statusObserver = statusObserver;
        }

        /// <summary>
        /// The test package is not among them: its expiry stays in force.
        /// </summary>
        public List<KeyValuePair<string, PackageMode>> PackageModeOptions { get; } = Enum.GetValues(typeof(PackageMode)).Cast<PackageMode>()
            .Where(m => m != PackageMode.Test).Select(m => new KeyValuePair<string, PackageMode>(m.ToString(), m)).ToList();

        /// <summary>
        /// The test package cannot be left here.
        /// </summary>
        public int PackageModeOptionIndex
        {
            get => IndexOf(PackageModeOptions, StateMachine.StateHolder.CurrentPackageMode);
            set
            {
                if (StateMachine.StateHolder.CurrentPackageMode != PackageMode.Test)
                {
                    Select(PackageModeOptions, value, PackageModeOptionIndex, v => StateMachine.Manager.ChangePackageModeState().To(v));
                }
            }
        }

        /// <summary>
        /// Seconds between two status reports.
        /// </summary>
        public List<KeyValuePair<string, int>> PackageModeIntervalOptions { get; } = TimeOptions(false, 60, 300, 600, 900, 1800);

        /// <summary>
        /// The running heartbeat starts again with the new interval.
        /// </summary>
        public int PackageModeIntervalIndex
        {
            get => IndexOf(PackageModeIntervalOptions, Config.Application.PackageModeUpdateIntervalSeconds);
            set
            {
                if (Select(PackageModeIntervalOptions, value, PackageModeIntervalIndex, v => Config.Application.PackageModeUpdateIntervalSeconds = v))
                {
                    _statusObserver.Restart();
                }
            }
        }

        public List<KeyValuePair<string, int>> ConnectionLostIntervalOptions { get; } = TimeOptions(false, 30, 60, 120, 300);

        public int ConnectionLostIntervalIndex
        {
            get => IndexOf(ConnectionLostIntervalOptions, Config.Application.ConnectionLostDelaySeconds);
            set => Select(ConnectionLostIntervalOptions, value, ConnectionLostIntervalIndex, v => Config.Application.ConnectionLostDelaySeconds = v);
        }

        /// <summary>
        /// Minutes after which an inactive app becomes active again; the first option (0) turns
        /// that off.
        /// </summary>
        public List<KeyValuePair<string, int>> ActiveTimeoutOptions { get; } =
            new[] { new KeyValuePair<string, int>(Resources.Disabled, 0) }.Concat(TimeOptions(true, 15, 30, 60, 120)).ToList();

        public int SelectedActiveTimeoutIndex
        {
            get => StateMachine.StateHolder.CurrentInactiveIntervalMode == InactiveIntervalMode.Off ? 0 : IndexOf(ActiveTimeoutOptions, Config.Application.InactiveTimeout);
            set => Select(ActiveTimeoutOptions, value, SelectedActiveTimeoutIndex, minutes =>
            {
                if (minutes > 0)
                {
                    Config.Application.InactiveTimeout = minutes;
                }

                StateMachine.Manager.ChangeInactiveIntervalMode().To(minutes > 0 ? InactiveIntervalMode.On : InactiveIntervalMode.Off);
            });
        }
    }
}
