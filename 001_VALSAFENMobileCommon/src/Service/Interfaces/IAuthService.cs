/*
 * Declares the account and device registration calls against the server: fetching, registering,
 * updating and synchronizing the profile, the country list, device registration, notification
 * tokens and confirmations. It also moves a device id between old and new values, either for the
 * resolver or for the portal. Most of its methods return a Task of bool for success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using UserProfileDto = VALSAFEN.Mobile.Common.Server.Proxies.Dto.UserProfileDto;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IAuthService
    {
        string BaseAddress { get; }
        bool IsAuthorized { get; }
        Task<UserProfileDto> GetProfile();
        Task<List<CountryDto>> GetCountries();
        Task<UserProfileDto> RegisterAndGetProfile();
        Task<bool> IsUserRegistered(bool setProfile = false);
        Task<bool> RegisterUser(UserDto data);
        Task<bool> RegisterDevice();
        /// <summary>
        /// Overload that takes an explicit device id; the other overload takes none.
        /// </summary>
        Task<bool> RegisterDevice(string deviceId);
        Task SendRegionSelected(CountryDto country, LogEventType eventType);
        /// <summary>
        /// Sends the name and phone fields along with lifecheck-on-disconnect, the lifecheck
        /// duration in seconds and the group size.
        /// </summary>
        Task<bool> UpdateUserProfile(string firstName, string lastName, string phoneNumber, bool IsLifecheckOnDisconnection, int lifecheckDurationSeconds, int groupSize);
        Task<bool> Confirm(string confirmationId, ConfirmationOption selectedOption);
        Task<bool> RegisterNotificationToken(DeviceType platform, string token);
        Task<bool> SynchronizeUserProfile(string firstName, string lastName, string phoneNumber, string organization);
        /// <summary>
        /// Returns a pair made of a success flag and a string; RevertResolverDeviceId takes the
        /// same three arguments.
        /// </summary>
        Task<Tuple<bool, string>> UpdateResolverDeviceId(string deviceGsmNumber, string deviceId, string oldDeviceId);
        Task<bool> RevertResolverDeviceId(string deviceGsmNumber, string deviceId, string oldDeviceId);
        Task<RegistrationData> UpdatePortalDeviceId(string phoneNumber, string deviceId, string oldDeviceId);
    }
}
