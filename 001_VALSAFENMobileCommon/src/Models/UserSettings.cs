/*
 * User setting holding the location ping period as an int.
 */
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Models
{
    public class UserSettings
    {
        public int LocationPingPeriod { get; set; }
    }
}
