/*
 * Platform flags; because they are powers of two they combine, so Touch|Droid is 1|2 = 3.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace VALSAFEN.Mobile.Common.Server
{
    [Flags]
    public enum MobilePlatform
    {
        None    = 0,
        Touch   = 1,
        Droid   = 2,
        WindowsPhone = 4  
    }
}
