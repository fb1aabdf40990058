using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The rest position of man-down detection: while the screen shows, the accelerometer runs in
    /// the rest-position test's mode and tells whether the phone lies still; calibrating there turns
    /// the rest position on, resetting takes the calibration back.
    /// </summary>
    public class MandownRestPositionViewModel : BaseSettingsViewModel
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IAccelerometerService _accelerometerService;
        private readonly FunctionTestDevicePositionHandler _positionHandler;
        private readonly IDialogService _dialogService;
        private bool _isRestPosition;

        public MandownRestPositionViewModel(IStatusBarService statusBarService, IDeviceInfoService deviceInfoService, IAccelerometerService accelerometerService,
            FunctionTestDevicePositionHandler positionHandler, IDialogService dialogService) : base(statusBarService)
        {
            _deviceInfoService = deviceInfoService;
            _accelerometerService = accelerometerService;
            _positionHandler = positionHandler;
            _dialogService = dialogService;
            CalibrateAccelerometerCommand = new Command(calibrate);
            ResetAccelerometerCalibrationCommand = new Command(() => setCalibration(false));
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            _positionHandler.MovementChanged += onMovementChanged;
            _accelerometerService.StartFunctionTest(AccelerometerMode.RestFunctionTest);
        }

        public override void OnViewDisappearing()
        {
            _accelerometerService.StopFunctionTest();
            _positionHandler.MovementChanged -= onMovementChanged;
            base.OnViewDisappearing();
        }

        private void onMovementChanged(object sender, bool isMoving)
        {
            IsRestPosition = !isMoving;
        }

        /// <summary>
        /// The phone must lie still to be calibrated.
        /// </summary>
        private void calibrate()
        {
            if (!IsRestPosition)
            {
                _dialogService.ShowToast(Resources.MandownRestPositionHintForIs655);
                return;
            }

            Config.Application.IsRestPositionEnabled = true;
            setCalibration(true);
        }

        /// <summary>
        /// Man-down with the rest position but without calibration is told to the user.
        /// </summary>
        private void setCalibration(bool isCalibrated)
        {
            Config.Application.IsCalibrated = isCalibrated;
            Changed(nameof(Config.Application.IsCalibrated));
            StateMachine.Manager.ChangeMandownState().CheckMandownSettingAfterReworkingRestPositionLogic(true);
        }

        public ICommand CalibrateAccelerometerCommand { get; }

        public ICommand ResetAccelerometerCalibrationCommand { get; }

        /// <summary>
        /// The hint for the i.safe IS655, whose sensor needs the phone laid down to calibrate.
        /// </summary>
        public bool IsIS655HintVisible => _deviceInfoService.IsISafeIs655;

        public GridLength IsIS655HintVisibleRowHeight => IsIS655HintVisible ? GridLength.Auto : new GridLength(0);

        public bool IsRestPosition
        {
            get => _isRestPosition;
            private set => SetProperty(ref _isRestPosition, value);
        }

        /// <summary>
        /// Shaking (m/s² beyond gravity) still taken as lying still.
        /// </summary>
        public double MaxRestNoiseValue
        {
            get => Config.Application.MaxNoiseValue;
            set
            {
                if (Math.Abs(value - Config.Application.MaxNoiseValue) > double.Epsilon)
                {
                    Config.Application.MaxNoiseValue = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// The rest position drawn: the phone lying flat, as the detection takes it.
        /// </summary>
        public double RestPositionX => AccelerometerData.Default.X;

        public double RestPositionY => AccelerometerData.Default.Y;

        public double RestPositionZ => AccelerometerData.Default.Z;

        public TiltData TiltRestPosition => TiltData.Default;

        public MandownPosition Position => MandownPosition.Default;
    }
}
