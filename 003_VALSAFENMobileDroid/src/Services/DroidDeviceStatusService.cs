using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// The last GSM signal strength the phone state listener heard.
    /// </summary>
    public class DroidDeviceStatusService : IDeviceStatusService
    {
        public DroidDeviceStatusService(IGsmSignalStrengthListener signalStrengthListener)
        {
            signalStrengthListener.SignalStrengthChanged += (s, e) => SignalStrength = e.Value;
        }

        public int SignalStrength { get; private set; }
    }
}
