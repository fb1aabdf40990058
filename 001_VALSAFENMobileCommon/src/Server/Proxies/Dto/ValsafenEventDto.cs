using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  /// <summary>
  /// Event payload for the server. EventKind is written as its enum member name, not its number, so
  /// renaming a member changes what the server receives.
  /// </summary>
  public class ValsafenEventDto
  {
    /// <summary>
    /// Time (UTC) in millis as received from GPS
    /// </summary>
    public long EventTimestamp
    {
      get;
      set;
    }    

    /// <summary>
    /// Event type
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public EventKind EventKind
    {
      get;
      set;
    }

    /// <summary>
    /// Battery level (%) at the time event occurred
    /// </summary>
    public byte Battery
    {
      get;
      set;
    }

    /// <summary>
    /// Gps position of the device
    /// </summary>
    public LocationData Location { get; set; }

    /// <summary>
    /// Minutes to go until the next notification of user (mandown timer)
    /// </summary>
    public int CountDownMinutes { get; set; }
  }
}
