using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The settings hub of the alarm-only layout: profile and alarm settings of the full hub.
    /// </summary>
    public class SimpleSettingsViewModel : SettingsViewModel
    {
        public SimpleSettingsViewModel(IStatusBarService statusBarService, IAlarmManager alarmManager) : base(statusBarService, alarmManager)
        {
        }
    }
}
