/*
 * Inherits IRingtoneSettingsService unchanged, so this setting has a type separate from the
 * others.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IEmergencyRingtoneSettingsService : IRingtoneSettingsService
    {
    }
}
