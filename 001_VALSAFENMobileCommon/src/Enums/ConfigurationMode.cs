/*
 * Which configuration applies, User or Master; User is zero and the default.
 */
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    public enum ConfigurationMode
    {
        User,
        Master
    }
}
