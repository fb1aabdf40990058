/*
 * Inactive-interval switch; Off is zero, so it is off by default.
 */
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    public enum InactiveIntervalMode
    {
        Off,
        On
    }
}
