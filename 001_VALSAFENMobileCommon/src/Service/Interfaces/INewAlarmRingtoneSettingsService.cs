/*
 * Extends IRingtoneSettingsService without new members, so it stands as a distinct type.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface INewAlarmRingtoneSettingsService : IRingtoneSettingsService
    {
    }
}
