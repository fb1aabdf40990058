using System.Windows.Input;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Properties;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One function test on the function test screen, started from here; a device test passes or
    /// fails by itself, a user test by the user's answer to its question.
    /// </summary>
    public class FunctionTestItemViewModel : BaseViewModel
    {
        private readonly IFunctionTest _test;
        private bool _isRunning;
        private bool? _isPassed;

        public FunctionTestItemViewModel(IFunctionTest test)
        {
            _test = test;
            StartCommand = new Command(start);
            YesCommand = new Command(() => finish(true));
            NoCommand = new Command(() => finish(false));

            if (test is IDeviceFunctionTest deviceTest)
            {
                deviceTest.OnTestPassed += (s, e) => finish(true);
                deviceTest.OnTestFailed += (s, e) => finish(false);
            }
        }

        public ICommand StartCommand { get; }

        public ICommand YesCommand { get; }

        public ICommand NoCommand { get; }

        public string Name => _test.Name;

        /// <summary>
        /// What the user is asked or told while the test runs.
        /// </summary>
        public string Text => (_test as IUserFunctionTest)?.Question ?? (_test as IDeviceFunctionTest)?.Text;

        public string Yes => (_test as IUserFunctionTest)?.Yes;

        public string No => (_test as IUserFunctionTest)?.No;

        public bool IsUserTest => _test is IUserFunctionTest;

        public bool IsRunning
        {
            get => _isRunning;
            private set => SetProperty(ref _isRunning, value);
        }

        /// <summary>
        /// Null until the test has passed or failed.
        /// </summary>
        public bool? IsPassed
        {
            get => _isPassed;
            private set
            {
                SetProperty(ref _isPassed, value);
                NotifyPropertyChanged(nameof(Result));
            }
        }

        public string Result => IsPassed == null ? string.Empty : IsPassed.Value ? Resources.FunctionTestPassed : Resources.FunctionTestFailed;

        public void Stop()
        {
            if (IsRunning)
            {
                IsRunning = false;
                _test.Stop();
            }
        }

        private void start()
        {
            Stop();
            IsPassed = null;
            IsRunning = true;
            _test.Start();
        }

        private void finish(bool passed)
        {
            if (!IsRunning)
            {
                return;
            }

            Stop();
            IsPassed = passed;
        }
    }
}
