/*
 * Read-only switches for token refresh, automatic tracking and version validation, plus a ping
 * address.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ICustomizations
    {
        bool TokenRefreshOnInetStateChange { get; }

        bool AutomaticalTracking { get; }

        bool VersionValidator { get; }

        string PingAddress { get; }
    }
}
