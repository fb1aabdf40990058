namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  /// <summary>
  /// One Wi-Fi reading. Timestamp counts milliseconds, so two readings one second apart differ by
  /// 1000.
  /// </summary>
  public class NetworkDeviceData
  {
    ///<summary>
    /// SSID field of the wifi signal
    ///</summary>
    public string Ssid { get; set; }

    ///<summary>
    /// BSSID field of the wifi signal
    ///</summary>
    public string Bssid { get; set; }

    ///<summary>
    /// Signals strength of the wifi signal
    ///</summary>
    public double SignalStrength { get; set; }

    /// <summary>
    /// Timestamp in milliseconds when the signal was last updated
    /// </summary>
    public long Timestamp { get; set; }
  }
}
