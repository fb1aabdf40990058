/*
 * Package modes; the StringEnumConverter makes Json.NET write and read them by name rather than by
 * number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALSAFEN.Mobile.Common.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PackageMode
    {
        Connected,
        Protected,
        BGR139,
        Lone,
        Normal,
        Test
    }
}
