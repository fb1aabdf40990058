/*
 * Result of sending an event; Canceled is pinned to 4, so 3 has no member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALSAFEN.Mobile.Common.Server
{
    public enum EventState
    {
        Unknown = 0,
        Created,
        Ok,
        Canceled = 4
    }
}
