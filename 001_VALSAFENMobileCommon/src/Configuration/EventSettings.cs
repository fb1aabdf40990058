/*
 * Holds four event flags and counters as properties that read from and write to an ISettings store
 * on every access, keyed by nameof so that each key is the property name. An unset key reads as
 * false or 0.
 */
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Configuration.Intf;

namespace VALSAFEN.Mobile.Common.Configuration
{
    /// <summary>
    /// Event state kept in the device settings store, each under its property name.
    /// </summary>
    public class EventSettings : IEventSettings
    {
        private readonly ISettings _settings;

        public EventSettings(ISettings settings)
        {
            _settings = settings;
        }

        public bool IsNeedResendEvent
        {
            // Renaming this or any other property here changes its key through nameof, so a value
            // stored under the old name is no longer read.
            get => _settings.GetValueOrDefault(nameof(IsNeedResendEvent), false);
            set => _settings.AddOrUpdateValue(nameof(IsNeedResendEvent), value);
        }

        public int LifecheckOptionDelay
        {
            get => _settings.GetValueOrDefault(nameof(LifecheckOptionDelay), 0);
            set => _settings.AddOrUpdateValue(nameof(LifecheckOptionDelay), value);
        }

        public bool IsRedKeyPressed
        {
            get => _settings.GetValueOrDefault(nameof(IsRedKeyPressed), false);
            set => _settings.AddOrUpdateValue(nameof(IsRedKeyPressed), value);
        }

        public bool IsStopEmergencyAction
        {
            get => _settings.GetValueOrDefault(nameof(IsStopEmergencyAction), false);
            set => _settings.AddOrUpdateValue(nameof(IsStopEmergencyAction), value);
        }
    }
}
