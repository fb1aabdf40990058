/*
 * Takes the current beacon list and one beacon and returns the resulting list.
 */
using VALSAFEN.Mobile.Common.Models;
using System.Collections.Generic;

namespace VALSAFEN.Mobile.Common.Handlers.Interfaces
{
    public interface IBeaconModeHandler
    {
        List<BeaconData> Handle(List<BeaconData> beacons, BeaconData beacon);
    }
}
