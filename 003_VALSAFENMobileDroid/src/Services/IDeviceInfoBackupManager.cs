/*
 * Reports whether migration is needed and applies it asynchronously for new and old device ids and
 * a phone number.
 */
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service;

namespace VALSAFEN.Mobile.Droid.Services
{
    public interface IDeviceInfoBackupManager
    {
        bool NeedMigration { get; }

        Task<bool> Apply(string deviceId, string oldDeviceId, string phoneNumber);
    }
}
