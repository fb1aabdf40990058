using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Whether the organisation's alarm list is shown, kept in the settings store under the
    /// profile's name for it (UserProfileDto.IsMobileAlarmViewEnabled).
    /// </summary>
    public class AlarmManager : IAlarmManager
    {
        private const string _AlarmViewEnabledKey = "IsMobileAlarmViewEnabled";

        private readonly ISettings _settings;

        public AlarmManager(ISettings settings)
        {
            _settings = settings;
        }

        public bool IsAlarmViewEnabled
        {
            get => _settings.GetValueOrDefault(_AlarmViewEnabledKey, false);
            set => _settings.AddOrUpdateValue(_AlarmViewEnabledKey, value);
        }
    }
}
