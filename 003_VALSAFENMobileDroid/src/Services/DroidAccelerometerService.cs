using System;
using Android.App;
using Android.Content;
using Android.Hardware;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Handlers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Checks every CheckAccelerometerPeriodMs whether man-down is on or a function test runs; the
    /// sensor listens only then, and its latest sample goes to the position handler of that mode. In
    /// man-down mode a phone that does not move for MandownTimeoutIntervalSeconds starts the
    /// pre-alarm, and a movement stops it; lying in its calibrated rest position it was put down on
    /// purpose and starts none.
    /// </summary>
    public class DroidAccelerometerService : Java.Lang.Object, IAccelerometerService, ISensorEventListener
    {
        private readonly ITimerService _checkTimer;
        private readonly DevicePositionHandler _mandownHandler;
        private readonly FunctionTestDevicePositionHandler _functionTestHandler;
        private readonly IApplicationSettings _settings;
        private AccelerometerMode? _functionTestMode;
        private bool _isListening;
        private AccelerometerData _data;
        private DateTime _stillSince;

        public DroidAccelerometerService(ITimerService checkTimer, DevicePositionHandler mandownHandler, FunctionTestDevicePositionHandler functionTestHandler, IApplicationSettings settings)
        {
            _checkTimer = checkTimer;
            _mandownHandler = mandownHandler;
            _functionTestHandler = functionTestHandler;
            _settings = settings;
            _mandownHandler.MovementChanged += onMandownMovement;
        }

        private static SensorManager sensorManager => (SensorManager)Application.Context.GetSystemService(Context.SensorService);

        /// <summary>
        /// Starts the checks; they run as long as the app does. Lying still counts from here when
        /// man-down is already on at the first check.
        /// </summary>
        public void Run()
        {
            _stillSince = DateTime.UtcNow;
            _checkTimer.StartTimer(_settings.CheckAccelerometerPeriodMs, check);
        }

        public void StartFunctionTest(AccelerometerMode mode)
        {
            _functionTestMode = mode;
        }

        public void StopFunctionTest()
        {
            _functionTestMode = null;
        }

        private void check()
        {
            var mode = _functionTestMode ?? (_settings.IsMandownEnabled ? AccelerometerMode.Mandown : (AccelerometerMode?)null);
            if (mode != AccelerometerMode.Mandown)
            {
                _stillSince = DateTime.UtcNow;
            }

            if (mode == null)
            {
                if (_isListening)
                {
                    sensorManager.UnregisterListener(this);
                    _isListening = false;
                    _data = null;
                }

                return;
            }

            if (!_isListening)
            {
                _isListening = sensorManager.RegisterListener(this, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Normal);
            }

            (mode == AccelerometerMode.Mandown ? _mandownHandler : _functionTestHandler).Handle(_data);
        }

        /// <summary>
        /// The still time counts only while no man-down pre-alarm or alarm runs, so detection starts
        /// over after one, and not while the phone lies in its rest position.
        /// </summary>
        private void onMandownMovement(object sender, bool isMoving)
        {
            var now = DateTime.UtcNow;
            var mandown = StateMachine.Manager.ChangeMandownState();
            if (isMoving || _mandownHandler.IsRestPosition || StateMachine.StateHolder.CurrentMandownState != MandownState.None)
            {
                _stillSince = now;
                if (isMoving)
                {
                    mandown.StopPreAlarm();
                }
            }
            else if (now - _stillSince >= TimeSpan.FromSeconds(_settings.MandownTimeoutIntervalSeconds))
            {
                mandown.RunPreAlarm();
            }
        }

        public void OnSensorChanged(SensorEvent e)
        {
            _data = new AccelerometerData { X = e.Values[0], Y = e.Values[1], Z = e.Values[2] };
        }

        public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
        {
        }
    }
}
