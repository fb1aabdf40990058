/*
 * Lists the states the application can be in, from Active to Undefined.
 */
using Newtonsoft.Json;

namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// No member has an explicit value, so Active is 0, Charger 4 and Undefined 16.
    /// </summary>
    public enum ApplicationMode
    {
        Active,
        Inactive,
        InactiveWithTimeout,
        Alarm,

        // Charger mode
        Charger,
        FTPending,
        FTRunning,
        FTFailed,
        GeneralError,
        InactiveQuit,
        Alert,
        CountingDown,
        Idle,
        Locked,
        PendingRun,
        Running,
        Undefined
    }
}
