using System;
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Whether the organisation's alarm list is shown: the profile's IsMobileAlarmViewEnabled,
    /// which AuthService sets here whenever it stores a profile. A change is told to the home
    /// screen ("AlarmViewVisibilityChanged"), which shows or hides the alarms tab. The alarm list tells
    /// here how many alarms are open (AlarmCount) for the feature bar.
    /// </summary>
    public class AlarmManager : IAlarmManager
    {
        private const string _AlarmViewEnabledKey = "IsMobileAlarmViewEnabled";

        private readonly ISettings _settings;
        private int _alarmCount;

        public AlarmManager(ISettings settings)
        {
            _settings = settings;
        }

        public bool IsAlarmViewEnabled
        {
            get => _settings.GetValueOrDefault(_AlarmViewEnabledKey, false);
            set
            {
                if (value == IsAlarmViewEnabled)
                {
                    return;
                }

                _settings.AddOrUpdateValue(_AlarmViewEnabledKey, value);
                MessagingCenter.Send(new XLabs.EventArgs<bool>(value), "AlarmViewVisibilityChanged");
            }
        }

        public event EventHandler AlarmCountChanged;

        public int AlarmCount
        {
            get => _alarmCount;
            set
            {
                if (value == _alarmCount)
                {
                    return;
                }

                _alarmCount = value;
                AlarmCountChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
