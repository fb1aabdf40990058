using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Configuration.Intf;

namespace VALSAFEN.Mobile.Common.Configuration
{
    /// <summary>
    /// Beacon configuration kept in the device settings store.
    /// </summary>
    public class BeaconSettings : IBeaconSettings
    {
        private readonly ISettings _settings;

        public BeaconSettings(ISettings settings)
        {
            _settings = settings;
        }
    }
}
