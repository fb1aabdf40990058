/*
 * Stores the user's profile fields in an ISettings store and reads or writes each one on every
 * access, keeping no cached copy. The name and phone fields use fixed lower-case keys, and the
 * others use their nameof property names. Setters do not announce changes, so a caller that
 * updates the profile calls RaiseUserProfileUpdated to let subscribers of UserProfileUpdated
 * react.
 */
using System;
using Plugin.Settings.Abstractions;
using VALSAFEN.Mobile.Common.Configuration.Intf;

namespace VALSAFEN.Mobile.Common.Configuration
{
    /// <summary>
    /// The user's profile in the device settings store. Name and phone share their keys with
    /// AccountSettings, so both read the same stored values.
    /// </summary>
    public class UserProfileSettings : IUserProfileSettings
    {
        private readonly ISettings _settings;
        private readonly IBeaconSettings _beaconSettings;

        /// <summary>
        /// These are fixed strings, so renaming FirstName, LastName or PhoneNumber leaves their
        /// stored values in place, while renaming a nameof-keyed property moves its key.
        /// </summary>
        private const string _PhoneNumberKey = "login";
        private const string _FirstNameKey = "firstname";
        private const string _LastNameKey = "lastname";

        public event EventHandler UserProfileUpdated;

        public UserProfileSettings(ISettings settings, IBeaconSettings beaconSettings)
        {
            _settings = settings;
            _beaconSettings = beaconSettings;
        }

        public string FirstName
        {
            // Unset text fields read as an empty string rather than null.
            get => _settings.GetValueOrDefault(_FirstNameKey, "");
            set => _settings.AddOrUpdateValue(_FirstNameKey, value);
        }

        public string LastName
        {
            get => _settings.GetValueOrDefault(_LastNameKey, "");
            set => _settings.AddOrUpdateValue(_LastNameKey, value);
        }

        public string PhoneNumber
        {
            get => _settings.GetValueOrDefault(_PhoneNumberKey, "");
            set => _settings.AddOrUpdateValue(_PhoneNumberKey, value);
        }

        public string Organization
        {
            get => _settings.GetValueOrDefault(nameof(Organization), "");
            set => _settings.AddOrUpdateValue(nameof(Organization), value);
        }

        public bool IsMobileLoneworkerEnabled
        {
            // Defaults to true, unlike the other flags here.
            get => _settings.GetValueOrDefault(nameof(IsMobileLoneworkerEnabled), true);
            set => _settings.AddOrUpdateValue(nameof(IsMobileLoneworkerEnabled), value);
        }

        public Guid BeaconUuid
        {
            // Kept as text: the setter writes Guid.ToString(), which TryParse reads back. A
            // missing key reads as "", which fails TryParse, so it yields Guid.Empty, as does any
            // malformed text such as "abc".
            get => Guid.TryParse(_settings.GetValueOrDefault(nameof(BeaconUuid), ""), out var uuid) ? uuid : Guid.Empty;
            set => _settings.AddOrUpdateValue(nameof(BeaconUuid), value.ToString());
        }

        public bool IsBeaconConfigEnabled
        {
            get => _settings.GetValueOrDefault(nameof(IsBeaconConfigEnabled), false);
            set => _settings.AddOrUpdateValue(nameof(IsBeaconConfigEnabled), value);
        }

        public string BeaconPassword
        {
            get => _settings.GetValueOrDefault(nameof(BeaconPassword), "");
            set => _settings.AddOrUpdateValue(nameof(BeaconPassword), value);
        }

        public bool IsTrackingEnabled
        {
            get => _settings.GetValueOrDefault(nameof(IsTrackingEnabled), false);
            set => _settings.AddOrUpdateValue(nameof(IsTrackingEnabled), value);
        }

        public bool GroupEnabled
        {
            get => _settings.GetValueOrDefault(nameof(GroupEnabled), false);
            set => _settings.AddOrUpdateValue(nameof(GroupEnabled), value);
        }

        public int MaxGroupSize
        {
            get => _settings.GetValueOrDefault(nameof(MaxGroupSize), 0);
            set => _settings.AddOrUpdateValue(nameof(MaxGroupSize), value);
        }

        public void RaiseUserProfileUpdated()
        {
            // With no subscribers nothing happens; otherwise the handlers run synchronously on the
            // calling thread, with this object as sender.
            UserProfileUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
