using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// Two-valued switch with Off as the default zero value.
    /// </summary>
    public enum ApplicationModeGpsBehavior
    {
        Off,
        On,
        Location
    }
}
