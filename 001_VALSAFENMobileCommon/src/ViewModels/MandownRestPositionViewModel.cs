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
    /// the rest-position test's mode and shows the phone's position and whether it lies in the rest
    /// position; calibrating while it lies still makes its position the rest position, resetting
    /// takes the calibration back.
    /// </summary>
    public class MandownRestPositionViewModel : BaseSettingsViewModel
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IAccelerometerService _accelerometerService;
        private readonly FunctionTestDevicePositionHandler _positionHandler;
        private readonly IDialogService _dialogService;
        private bool _isRestPosition;
        private bool _isStill;
        private MandownPosition _position = MandownPosition.Default;

        public MandownRestPositionViewModel(IStatusBarService statusBarService, IDeviceInfoService deviceInfoService, IAccelerometerService accelerometerService,
            FunctionTestDevicePositionHandler positionHandler, IDialogService dialogService) : base(statusBarService)
        {
            _deviceInfoService = deviceInfoService;
            _accelerometerService = accelerometerService;
            _positionHandler = positionHandler;
            _dialogService = dialogService;
            CalibrateAccelerometerCommand = new Command(calibrate);
            ResetAccelerometerCalibrationCommand = new Command(() => setCalibration(null));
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
            _isStill = !isMoving;
            Position = new MandownPosition { AccelerometerZ = _positionHandler.Data.Z };
            IsRestPosition = _positionHandler.IsRestPosition;
        }

        /// <summary>
        /// The phone must lie still to be calibrated.
        /// </summary>
        private void calibrate()
        {
            if (!_isStill)
            {
                _dialogService.ShowToast(Resources.MandownRestPositionHintForIs655);
                return;
            }

            Config.Application.IsRestPositionEnabled = true;
            setCalibration(_positionHandler.Data);
        }

        /// <summary>
        /// Man-down with the rest position but without calibration is told to the user.
        /// </summary>
        private void setCalibration(AccelerometerData restPosition)
        {
            Config.Application.RestPosition = restPosition;
            Config.Application.IsCalibrated = restPosition != null;
            Changed(nameof(Config.Application.IsCalibrated));
            foreach (var name in new[] { nameof(RestPositionX), nameof(RestPositionY), nameof(RestPositionZ), nameof(TiltRestPosition) })
            {
                NotifyPropertyChanged(name);
            }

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
        /// Shaking (m/s² beyond gravity) still taken as lying still, and how far (m/s²) from the
        /// rest position the phone may lie in it.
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
        /// The rest position drawn: the calibrated sample (m/s²), all zero without one.
        /// </summary>
        public double RestPositionX => restPosition.X;

        public double RestPositionY => restPosition.Y;

        public double RestPositionZ => restPosition.Z;

        /// <summary>
        /// The rest position's roll and pitch in degrees.
        /// </summary>
        public TiltData TiltRestPosition => new TiltData
        {
            Roll = Math.Atan2(RestPositionY, RestPositionZ) * 180 / Math.PI,
            Pitch = Math.Atan2(-RestPositionX, Math.Sqrt(RestPositionY * RestPositionY + RestPositionZ * RestPositionZ)) * 180 / Math.PI
        };

        /// <summary>
        /// The phone's position now.
        /// </summary>
        public MandownPosition Position
        {
            get => _position;
            private set => SetProperty(ref _position, value);
        }

        private static AccelerometerData restPosition => DevicePositionHandler.RestPosition ?? AccelerometerData.Empty;
    }
}
