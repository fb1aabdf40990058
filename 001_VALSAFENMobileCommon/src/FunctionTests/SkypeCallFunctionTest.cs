/*
 * Starts a Skype call to Skype1 from Config.Application when run; it reports no pass or fail of
 * its own, and its Stop ends nothing.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Calls the first emergency Skype contact.
    /// </summary>
    public class SkypeCallFunctionTest : IFunctionTest
    {
        private readonly IPhoneService _phoneService;

        public SkypeCallFunctionTest(IPhoneService phoneService)
        {
            _phoneService = phoneService;
        }

        public string Name => Resources.SkypeTitle;

        public void Start()
        {
            // Null or empty means no contact is set, and Start then does nothing.
            if (!string.IsNullOrEmpty(Config.Application.Skype1))
            {
                _phoneService.CallSkype(Config.Application.Skype1);
            }
        }

        public void Stop()
        {
        }
    }
}
