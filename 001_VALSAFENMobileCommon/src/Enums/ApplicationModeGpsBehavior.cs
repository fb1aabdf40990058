using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// How the app mode follows the system GPS; Off is the default zero value.
    /// </summary>
    public enum ApplicationModeGpsBehavior
    {
        Off,
        On,
        Location
    }
}
