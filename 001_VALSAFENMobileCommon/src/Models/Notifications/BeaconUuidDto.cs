/*
 * Notification payload pairing a beacon UUID with its password.
 */
using System;

namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class BeaconUuidDto
    {
        public Guid BeaconUuid { get; set; }
        public string BeaconPassword { get; set; }
    }
}
