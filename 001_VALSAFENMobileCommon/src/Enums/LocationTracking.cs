/*
 * Location tracking setting: On (zero, the default), Off or Single.
 */
using System;
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    public enum LocationTracking
    {
        On,
        Off,
        Single
    }
}
