/*
 * Groups the beacon and GPS position lists sent as one location payload.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  public class LocationData
  {
    public List<BeaconPosition> BeaconData { get; set; }
    public List<GpsPosition> GpsData { get; set; }
  }
}
