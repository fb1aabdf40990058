namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// Beacon configuration of this device.
    /// </summary>
    public interface IBeaconSettings
    {
    }
}
