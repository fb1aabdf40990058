/*
 * Describes a device status report. The enum-valued fields carry a StringEnumConverter, so
 * Newtonsoft.Json writes them as their names rather than as numbers.
 */
using Newtonsoft.Json;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  public class StatusDto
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
    /// Status type
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public EventKind EventType
    {
      get;
      set;
    }

    /// <summary>
    /// Application name and version
    /// </summary>
    public string AppVersion
    {
      get;
      set;
    }

    /// <summary>
    /// Battery level in percent
    /// </summary>
    public byte Battery
    {
      get;
      set;
    }

    /// <summary>
    /// Has no converter, so it is serialized as a plain integer.
    /// </summary>
    public int SignalStrength { get; set; }


    /// <summary>
    /// Mandown status
    /// </summary>
    public bool MandownStatus
    {
      get;
      set;
    }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public PackageMode PackageMode
    {
      get;
      set;
    }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public ApplicationMode ApplicationMode
    {
      get;
      set;
    }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public LifecheckStatus LifecheckStatus
    {
      get;
      set;
    }

    /// <summary>
    /// Equality covers only event type, man-down status, package mode, application mode and
    /// lifecheck status; timestamp, app version, battery and signal strength are ignored. For
    /// example, two reports that differ only in Battery, say 80 and 35, compare equal. A null
    /// argument or one that is not a StatusDto returns false.
    /// </summary>
    public override bool Equals(object obj)
    {
      var right = obj as StatusDto;
      if (right == null)
        return false;

      return (EventType == right.EventType &&
        MandownStatus == right.MandownStatus &&
        PackageMode == right.PackageMode &&
        ApplicationMode == right.ApplicationMode &&
        LifecheckStatus == right.LifecheckStatus);
    }
  }
}
