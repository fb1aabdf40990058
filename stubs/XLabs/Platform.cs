// Stand-in for XLabs.Platform.Mvvm (XLabs is not served by NuGet): the application life-cycle events the app
// subscribes to, raised by the platform's activity.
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

    /// <summary>
    /// The platform's <see cref="IXFormsApp"/>: its activity tells it each step; a portrait phone app that is
    /// only finished by the OS raises no rotation, error or closing.
    /// </summary>
    public class XFormsApp : IXFormsApp
    {
        public event EventHandler Closing { add { } remove { } }

        public event EventHandler Error { add { } remove { } }

        public event EventHandler Initialize;

        public event EventHandler Resumed;

        public event EventHandler Rotation { add { } remove { } }

        public event EventHandler Startup;

        public event EventHandler Suspended;

        public void OnInitialize() => Initialize?.Invoke(this, EventArgs.Empty);

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        public void OnResumed() => Resumed?.Invoke(this, EventArgs.Empty);

        public void OnSuspended() => Suspended?.Invoke(this, EventArgs.Empty);
    }
}
