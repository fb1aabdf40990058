// Stand-in for XLabs.Platform.Mvvm (XLabs is not served by NuGet): the application life-cycle events the app
// subscribes to.
using System;

namespace XLabs.Platform.Mvvm
{
    /// <summary>
    /// Life-cycle events of the running Forms application.
    /// </summary>
    public interface IXFormsApp
    {
        event EventHandler Closing;

        event EventHandler Error;

        event EventHandler Initialize;

        event EventHandler Resumed;

        event EventHandler Rotation;

        event EventHandler Startup;

        event EventHandler Suspended;
    }
}
