using System;

namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// The user's profile as the portal sends it (names as in UserProfileDto).
    /// </summary>
    public interface IUserProfileSettings
    {
        /// <summary>
        /// Raised by <see cref="RaiseUserProfileUpdated"/> once a new profile is stored.
        /// </summary>
        event EventHandler UserProfileUpdated;

        string FirstName { get; set; }
        string LastName { get; set; }
        string PhoneNumber { get; set; }
        string Organization { get; set; }
        bool IsMobileLoneworkerEnabled { get; set; }
        Guid BeaconUuid { get; set; }
        bool IsBeaconConfigEnabled { get; set; }
        string BeaconPassword { get; set; }
        bool IsTrackingEnabled { get; set; }
        bool GroupEnabled { get; set; }

        /// <summary>
        /// The user's group size.
        /// </summary>
        int MaxGroupSize { get; set; }

        void RaiseUserProfileUpdated();
    }
}
