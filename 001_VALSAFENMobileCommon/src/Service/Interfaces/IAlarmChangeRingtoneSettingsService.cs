/*
 * Adds no members to IRingtoneSettingsService; it only gives this setting its own type.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IAlarmChangeRingtoneSettingsService : IRingtoneSettingsService
    {
    }
}
