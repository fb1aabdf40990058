/*
 * Talks to two servers: the resolver, reached through ResolverUrl, which maps a device to a
 * country and its portal, and the portal itself, reached by relative "api/..." paths. Registering
 * the device stores the portal's auth token in the account settings. Requests marked
 * IncludeAuthToken rely on that token, so RegisterDevice must succeed before the profile calls.
 * GetProfile copies the received profile into the account settings and switches the Dräger,
 * restricted and configuration modes of the state machine. The device-id calls move the device id
 * at the resolver and at the portal when the device changes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Intf;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Storages;
using UserProfileDto = VALSAFEN.Mobile.Common.Server.Proxies.Dto.UserProfileDto;
using RegistrationDataDto = VALSAFEN.Mobile.Common.Server.Proxies.Dto.RegistrationDataDto;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Registration of the device and the user at the portal (token kept in Config.Account.AuthToken),
    /// the profile, and the resolver's countries, region log and device-id moves.
    /// </summary>
    public class AuthService : IAuthService
    {
        private const string _Tag = nameof(AuthService);

        private readonly IRestClient _restClient;
        private readonly IConfigXmlParser _configXmlParser;

        public AuthService(IRestClient restClient, IConfigXmlParser configXmlParser)
        {
            _restClient = restClient;
            _configXmlParser = configXmlParser;
        }

        public string BaseAddress => Config.Account.ServerBaseUrl;

        /// <summary>
        /// Counts as authorized as soon as any token is stored; the token is not checked against
        /// the server.
        /// </summary>
        public bool IsAuthorized => !string.IsNullOrEmpty(Config.Account.AuthToken);

        public async Task<UserProfileDto> GetProfile()
        {
            var request = _restClient.Get("api/profile");
            request.IncludeAuthToken = true;
            // A missing body leaves the stored profile untouched and returns null.
            var profile = (await request.ExecuteAsync<UserProfileDto>().ConfigureAwait(false)).Content;
            if (profile != null)
                setProfile(profile);
            return profile;
        }

        public async Task<List<CountryDto>> GetCountries()
        {
            // Goes to the resolver without the auth token, unlike the portal profile calls.
            var request = _restClient.Get(_configXmlParser.ResolverUrl("resolver/countries"));
            return (await request.ExecuteAsync<List<CountryDto>>().ConfigureAwait(false)).Content;
        }

        public async Task<UserProfileDto> RegisterAndGetProfile()
        {
            // The device must be registered first, because GetProfile sends the token that
            // RegisterDevice stores.
            if (!await RegisterDevice().ConfigureAwait(false))
                return null;
            return await GetProfile().ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the resolver whether this device belongs to a country; with setProfile the
        /// country is selected (giving the portal URL) and the device registered there.
        /// </summary>
        public async Task<bool> IsUserRegistered(bool setProfile = false)
        {
            var request = _restClient.Get(_configXmlParser.ResolverUrl("resolver/users/device"));
            // The resolver looks the user up by this device's id.
            request.Params["deviceId"] = Config.Application.DeviceId;
            var user = (await request.ExecuteAsync<ResponseUpdateUserDto>().ConfigureAwait(false)).Content;
            if (user?.Country == null)
                return false;
            if (!setProfile)
                return true;

            Config.Account.SelectedCountry = user.Country;
            // True only when both the device registration and the profile fetch succeed.
            return await RegisterAndGetProfile().ConfigureAwait(false) != null;
        }

        public async Task<bool> RegisterUser(UserDto data)
        {
            var request = _restClient.Post("api/users");
            // Fills in this device's id when the caller gave none; this changes the caller's
            // object.
            data.DeviceId = data.DeviceId ?? Config.Application.DeviceId;
            request.Data = data;
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public Task<bool> RegisterDevice()
        {
            return RegisterDevice(Config.Application.DeviceId);
        }

        public async Task<bool> RegisterDevice(string deviceId)
        {
            var request = _restClient.Post("api/devices/register");
            request.Params["deviceId"] = deviceId;
            var registration = (await request.ExecuteAsync<RegistrationDataDto>().ConfigureAwait(false)).Content;
            // A missing response or an empty token counts as failure and leaves any stored token
            // as it was.
            if (string.IsNullOrEmpty(registration?.AuthToken))
                return false;

            Config.Account.AuthToken = registration.AuthToken;
            return true;
        }

        public async Task SendRegionSelected(CountryDto country, LogEventType eventType)
        {
            var request = _restClient.Post(_configXmlParser.ResolverUrl("resolver/log"));
            // Config.Account.UserProfile must not be null here. The full name is trimmed, so a
            // missing last name leaves no trailing space and two empty names give an empty string.
            request.Data = new LogDto
            {
                EventTime = DateTime.UtcNow,
                ProfileFullName = $"{Config.Account.UserProfile.FirstName} {Config.Account.UserProfile.LastName}".Trim(),
                DeviceId = Config.Application.DeviceId,
                EventType = eventType,
                SelectedCountryId = country.ID
            };
            // The response is awaited but not inspected.
            await request.ExecuteAsync().ConfigureAwait(false);
        }

        public async Task<bool> UpdateUserProfile(string firstName, string lastName, string phoneNumber, bool IsLifecheckOnDisconnection, int lifecheckDurationSeconds, int groupSize)
        {
            var request = _restClient.Put("api/profile");
            request.IncludeAuthToken = true;
            // The interval goes to the server in whole minutes by integer division: 90 seconds
            // gives 1, and anything under 60 gives 0.
            request.Data = new
            {
                FirstName = firstName,
                LastName = lastName,
                PhoneNumber = phoneNumber,
                IsLifecheckOnDisconnection,
                LifecheckOnDisconnectionInterval = lifecheckDurationSeconds / 60,
                MaxGroupSize = groupSize
            };
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public async Task<bool> Confirm(string confirmationId, ConfirmationOption selectedOption)
        {
            // Answers a server confirmation with the chosen option, sent under the auth token.
            var request = _restClient.Post("api/confirmations");
            request.IncludeAuthToken = true;
            request.Data = new ConfirmationResultDto { ConfirmationID = confirmationId, ConfirmationOption = selectedOption };
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public async Task<bool> RegisterNotificationToken(DeviceType platform, string token)
        {
            // Registers the platform's push token with the portal under the auth token.
            var request = _restClient.Post("api/devices/pushtoken");
            request.IncludeAuthToken = true;
            request.Data = new TokenDto { Platform = platform, Token = token };
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        public async Task<bool> SynchronizeUserProfile(string firstName, string lastName, string phoneNumber, string organization)
        {
            // Unlike UpdateUserProfile, this carries the organization and no lifecheck or group
            // settings.
            var request = _restClient.Put("api/profile/sync");
            request.IncludeAuthToken = true;
            request.Data = new { FirstName = firstName, LastName = lastName, PhoneNumber = phoneNumber, Organization = organization };
            return (await request.ExecuteAsync<bool>().ConfigureAwait(false)).Content;
        }

        /// <summary>
        /// The string is the portal URL of the country the resolver keeps the device in.
        /// </summary>
        public async Task<Tuple<bool, string>> UpdateResolverDeviceId(string deviceGsmNumber, string deviceId, string oldDeviceId)
        {
            // Success means the resolver answered with a country. The URL is null otherwise.
            var user = (await deviceIdRequest("resolver/users/device", deviceGsmNumber, deviceId, oldDeviceId).ExecuteAsync<ResponseUpdateUserDto>().ConfigureAwait(false)).Content;
            return Tuple.Create(user?.Country != null, user?.Country?.RegionUrl);
        }

        public async Task<bool> RevertResolverDeviceId(string deviceGsmNumber, string deviceId, string oldDeviceId)
        {
            // ExecuteStringAsync gives the raw response, and only HTTP 200 counts as reverted.
            var response = await deviceIdRequest("resolver/users/device/revert", deviceGsmNumber, deviceId, oldDeviceId).ExecuteStringAsync().ConfigureAwait(false);
            return response.StatusCode == HttpStatusCode.OK;
        }

        public async Task<RegistrationData> UpdatePortalDeviceId(string phoneNumber, string deviceId, string oldDeviceId)
        {
            var request = _restClient.Put("api/devices/id");
            // The portal gets the phone number with the new and old ids and answers with fresh
            // registration data, or null when the body is empty.
            request.Params["phoneNumber"] = phoneNumber;
            request.Params["deviceId"] = deviceId;
            request.Params["oldDeviceId"] = oldDeviceId;
            var registration = (await request.ExecuteAsync<RegistrationDataDto>().ConfigureAwait(false)).Content;
            return registration?.ToModel();
        }

        /// <summary>
        /// Shared by the resolver update and revert calls, which both PUT the same three query
        /// parameters to different paths.
        /// </summary>
        private IRestRequest deviceIdRequest(string path, string deviceGsmNumber, string deviceId, string oldDeviceId)
        {
            var request = _restClient.Put(_configXmlParser.ResolverUrl(path));
            request.Params["deviceGsmNumber"] = deviceGsmNumber;
            request.Params["deviceId"] = deviceId;
            request.Params["oldDeviceId"] = oldDeviceId;
            return request;
        }

        private static void setProfile(UserProfileDto profile)
        {
            // Changes the settings object in place, so every holder of Config.Account.UserProfile
            // sees the new values.
            var settings = Config.Account.UserProfile;
            settings.FirstName = profile.FirstName;
            settings.LastName = profile.LastName;
            // The phone number comes from the device's GSM number, and the organization from its
            // name.
            settings.PhoneNumber = profile.DeviceGsmNumber;
            settings.Organization = profile.OrganizationName;
            settings.IsMobileLoneworkerEnabled = profile.IsMobileLoneworkerEnabled;
            settings.BeaconUuid = profile.BeaconUuid;
            settings.IsBeaconConfigEnabled = profile.IsBeaconConfigEnabled;
            settings.BeaconPassword = profile.BeaconPassword;
            settings.IsTrackingEnabled = profile.IsTrackingEnabled;
            settings.GroupEnabled = profile.GroupEnabled;
            settings.MaxGroupSize = profile.MaxGroupSize;
            // Dräger detectors (settings, feature bar, observer) are on where the organisation has them.
            Statemachine.StateMachine.Manager.ChangeDragerState().To(profile.IsDraegerEnabled ? Enums.DragerState.On : Enums.DragerState.Off);
            // The settings screens read these modes: restricted users see but cannot change them.
            Statemachine.StateMachine.Manager.ChangeRestrictedModeState().To(profile.IsUserRestricted ? Enums.RestrictedMode.On : Enums.RestrictedMode.Off);
            Statemachine.StateMachine.Manager.ChangeConfigurationModeState().To(profile.IsMasterConfiguration ? Enums.ConfigurationMode.Master : Enums.ConfigurationMode.User);
            // The type test also skips a null result, so the flag is set only when an AlarmManager
            // is available.
            if (Ioc.Resolve<AlarmManager>() is AlarmManager alarmManager)
            {
                alarmManager.IsAlarmViewEnabled = profile.IsMobileAlarmViewEnabled;
            }
        }
    }
}
