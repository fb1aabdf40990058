using System.Linq;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// Pairing a Dräger PAC detector: the detectors found nearby; a tapped one is paired (its
    /// device view model does that) and the paired one shows as connected.
    /// </summary>
    public class DragerPacSettingsViewModel : DragerViewModel
    {
        public DragerPacSettingsViewModel(IDragerObserver dragerObserver, IDragerSettingObserver dragerSettingObserver,
            IStatusBarService statusBarService, IDialogService dialogService)
            : base(dragerObserver, dragerSettingObserver, statusBarService, dialogService)
        {
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            var isPaired = StateMachine.StateHolder.CurrentDragerMode == DragerMode.Standard &&
                           StateMachine.StateHolder.CurrentDragerPacState != DragerPacState.None;
            foreach (var device in Devices.Where(d => d.Mac == Config.Application.DragerAddress))
            {
                device.IsConnected = isPaired;
            }
        }
    }
}
