/*
 * Backs a settings screen for picking a Dräger device. While the view is shown, it listens to a
 * setting observer that reports found devices, and lists each address once, marking the one stored
 * in configuration. Choosing a device when none is chosen connects it through the state machine.
 * Choosing the already chosen address asks whether to forget it. The appearing and disappearing
 * handlers add and remove the same subscriptions, so they must be called in pairs.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    public class DragerViewModel : BaseSettingsViewModel
    {
        public const string DragerTitle = "Dräger";

        private readonly IDragerObserver _dragerObserver;
        private readonly IDragerSettingObserver _dragerSettingObserver;
        private readonly IDialogService _dialogService;
        private DragerDeviceViewModel _selectedDragerDevice;

        public DragerViewModel(IDragerObserver dragerObserver, IDragerSettingObserver dragerSettingObserver,
            IStatusBarService statusBarService, IDialogService dialogService) : base(statusBarService)
        {
            _dragerObserver = dragerObserver;
            _dragerSettingObserver = dragerSettingObserver;
            _dialogService = dialogService;
            Devices = new ObservableCollection<DragerDeviceViewModel>();
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // Devices is created once in the constructor and survives repeated appearances, so the
            // stored address is added only when no entry has it yet.
            string mac = Config.Application.DragerAddress;
            if (!string.IsNullOrEmpty(mac) && Devices.All(x => x.Mac != mac))
            {
                // Assigns the field rather than the property so that the setter's connect or
                // forget logic does not run for this Connecting placeholder.
                _selectedDragerDevice = new DragerDeviceViewModel()
                    {DragerDevice = new DragerDevice {Address = Config.Application.DragerAddress}, State = ButtonState.Connecting};
                Devices.Add(SelectedDragerDevice);
            }

            // The handler is attached before Run so that any device reported by the observer
            // reaches onDeviceFound.
            _dragerSettingObserver.OnDeviceFound += onDeviceFound;
            _dragerSettingObserver.Run();

            StateMachine.Manager.AddListener(StateKind.DragerAlarmStarted, alarmStateChanged);
            StateMachine.Manager.AddListener(StateKind.DragerAlarmStopped, alarmStateChanged);
        }

        /// <summary>
        /// Alarm start and stop both re-raise IsViewEnabled, which reads the alarm flag from the
        /// state machine.
        /// </summary>
        private void alarmStateChanged() => NotifyPropertyChanged(() => IsViewEnabled);

        private void onDeviceFound(object sender, DragerDevice e)
        {
            // The first branch applies only while the chosen device is still pending (NotFound or
            // Connecting) and this report carries its address. For example, with stored address A
            // as a Connecting placeholder, finding A marks A's list entry Connected and gives it
            // the reported device.
            string mac = Config.Application.DragerAddress;
            //connecting       
            if (_selectedDragerDevice != null)
                if (_selectedDragerDevice.State == ButtonState.NotFound || _selectedDragerDevice.State == ButtonState.Connecting)
                    if (_selectedDragerDevice.Mac == e.Address)
                    {
                        _selectedDragerDevice = toViewModel(e, mac);
                        DragerDeviceViewModel selDev = Devices.FirstOrDefault(x => x.Mac == mac);
                        if (selDev != null)
                        {
                            selDev.State = ButtonState.Connected;
                            selDev.DragerDevice = e;
                        }
                        NotifyPropertyChanged(() => Devices);
                        return;
                    }

            // Any other report appends a new entry only for an unseen address. It is Selected if
            // it matches the current choice, otherwise NotSelected; with nothing chosen, it is
            // compared against an empty string.
            if (Devices.All(x => x.Mac != e.Address))
            {
                Devices.Add(toViewModel(e, SelectedDragerDevice != null ? SelectedDragerDevice.Mac : ""));
                NotifyPropertyChanged(() => Devices);
            }
        }

        private DragerDeviceViewModel toViewModel(DragerDevice device, string selectedDeviceMac)
        {
            return new DragerDeviceViewModel()
            {
                DragerDevice = device,
                State = device.Address == selectedDeviceMac ? ButtonState.Selected : ButtonState.NotSelected
            };
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            // Stops the observer before detaching, then removes the same listeners that were added
            // on appearing.
            _dragerSettingObserver.Stop();
            _dragerSettingObserver.OnDeviceFound -= onDeviceFound;

            StateMachine.Manager.RemoveListener(StateKind.DragerAlarmStarted, alarmStateChanged);
            StateMachine.Manager.RemoveListener(StateKind.DragerAlarmStopped, alarmStateChanged);
        }

        public DragerDeviceViewModel SelectedDragerDevice
        {
            get => _selectedDragerDevice;
            set
            {
                // The change notification is raised before the field is updated. A different
                // address chosen while another is selected falls through both branches and changes
                // nothing.
                NotifyPropertyChanged(() => SelectedDragerDevice);
                if (_selectedDragerDevice == null)
                {
                    _selectedDragerDevice = value;
                    StateMachine.Manager.ChangeDragerEventState().ConnectCurrentDevice(value.Mac);
                    foreach (DragerDeviceViewModel dragerDeviceViewModel in Devices)
                        dragerDeviceViewModel.State = dragerDeviceViewModel.Mac == _selectedDragerDevice.Mac ? ButtonState.Selected : ButtonState.NotSelected;
                    
                    _dragerObserver.UpdateConnectedDevice();
                }
                else if (_selectedDragerDevice.Mac == value.Mac && !string.IsNullOrEmpty(_selectedDragerDevice.Mac))
                {
                    _dialogService.ShowDialog(Resources.ApplicationNameTitle,
                        string.Format(Resources.ForgetDragerDevice, _selectedDragerDevice.Mac), Resources.Yes, forgerDevice, Resources.No);                    
                }
                NotifyPropertyChanged(() => Devices);
            }
        }

        private void forgerDevice()
        {
            // This loop still needs the old selection's address, so the field is cleared only at
            // the end. The previously chosen entry becomes Found and every other entry becomes
            // NotSelected.
            foreach (DragerDeviceViewModel dragerDeviceViewModel in Devices)            
                dragerDeviceViewModel.State = dragerDeviceViewModel.Mac == _selectedDragerDevice.Mac ? ButtonState.Found : ButtonState.NotSelected;
            StateMachine.Manager.ChangeDragerEventState().ForgetCurrentDevice();
            _dragerObserver.UpdateConnectedDevice();
            // With the field null, the next selection goes through the connect branch of the
            // setter again.
            _selectedDragerDevice = null;
        }

        public ObservableCollection<DragerDeviceViewModel> Devices { get; set; }

        public bool IsDragerEnabled
        {
            get => Config.Application.IsDragerEnabled;
            set
            {
                // The getter reads configuration, while the setter only asks the state machine to
                // switch the Dräger state on or off.
                StateMachine.Manager.ChangeDragerState().To(value ? DragerState.On : DragerState.Off);
                NotifyPropertyChanged(() => IsDragerEnabled);
            }
        }

        /// <summary>
        /// The view is disabled while the state machine reports a detected alarm.
        /// </summary>
        public bool IsViewEnabled => !StateMachine.Manager.ChangeDragerEventState().IsAlarmDetected;

    }
}
