// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (not served
// by NuGet): nothing is sent anywhere; starts and errors are only written to the trace log.
using System;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts the analytics services.
    /// </summary>
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Trace.WriteLine("AppCenter: started " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Usage events (the app only names the service at the start).
    /// </summary>
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Handled errors.
    /// </summary>
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Trace.WriteLine("AppCenter error: " + exception);
        }
    }
}
