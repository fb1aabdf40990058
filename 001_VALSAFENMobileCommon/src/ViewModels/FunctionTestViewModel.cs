using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The function test screen: the registered function tests in two groups, the user tests
    /// (settled by the user's answer) and the device tests (they report their own outcome).
    /// </summary>
    public class FunctionTestViewModel : BaseSettingsViewModel
    {
        public FunctionTestViewModel(IStatusBarService statusBarService, IEnumerable<IFunctionTest> tests)
            : base(statusBarService)
        {
            var all = tests.ToList();
            UserTests = all.OfType<IUserFunctionTest>().Select(t => new FunctionTestItemViewModel(t)).ToList();
            DeviceTests = all.OfType<IDeviceFunctionTest>().Select(t => new FunctionTestItemViewModel(t)).ToList();
        }

        public List<FunctionTestItemViewModel> UserTests { get; }

        public List<FunctionTestItemViewModel> DeviceTests { get; }

        /// <summary>
        /// A test still running when the screen is left is stopped without a result.
        /// </summary>
        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            foreach (var test in UserTests.Concat(DeviceTests))
            {
                test.Stop();
            }
        }
    }
}
