/*
 * Dials PhoneNumber1 from Config.Application when run; it reports no pass or fail of its own, and
 * its Stop ends nothing.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.FunctionTests.Interface;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.FunctionTests
{
    /// <summary>
    /// Calls the first emergency phone number.
    /// </summary>
    public class VoiceCallFunctionTest : IFunctionTest
    {
        private readonly IPhoneService _phoneService;

        public VoiceCallFunctionTest(IPhoneService phoneService)
        {
            _phoneService = phoneService;
        }

        public string Name => Resources.CallingTitle;

        public void Start()
        {
            // Null or empty means no number is set, and Start then does nothing.
            if (!string.IsNullOrEmpty(Config.Application.PhoneNumber1))
            {
                _phoneService.Call(Config.Application.PhoneNumber1);
            }
        }

        public void Stop()
        {
        }
    }
}
