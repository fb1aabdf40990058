/*
 * Carries the user profile the server returns: device network identifiers, personal names and
 * configuration switches for tracking, lifecheck, groups and beacons.
 */
using System;
using Newtonsoft.Json;
using VALSAFEN.Mobile.Common.Statemachine;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
  public class UserProfileDto
  {
    /// <summary>
    /// Backing store for IsDraegerEnabled; it keeps the value as set, whatever the platform.
    /// </summary>
    private bool _isDraegerEnabled;

    #region Networksettings

    public string DeviceGsmNumber { get; set; }
    public string DeviceSerialNumber { get; set; }

    #endregion

    #region Personalia

    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string OrganizationName { get; set; }

    #endregion

    #region Configuration

    public bool IsOrganizationLimited { get; set; }

    public bool IsTrackingEnabled { get; set; }

    public bool IsUserRestricted { get; set; }

    public bool IsMasterConfiguration { get; set; }

    public bool IsLifecheckOnDisconnection { get; set; }

    public int LifecheckOnDisconnectionInterval { get; set; }

    public long MasterConfigurationApplied { get; set; }

    public Guid BeaconUuid { get; set; }

    public bool IsMobileAlarmViewEnabled { get; set; }

    public bool IsMobileLoneworkerEnabled { get; set; }

    public bool GroupEnabled { get; set; }

    public int MaxGroupSize { get; set; }

    public string BeaconPassword { get; set; }

    public bool IsBeaconConfigEnabled { get; set; }

    public bool IsDraegerEnabled
    {
      // Reads true only on Android when the stored flag is true. For example, a profile set to
      // true on iOS still reads false, while the stored value stays unchanged.
      get => Device.RuntimePlatform == Device.Android && _isDraegerEnabled;
      set => _isDraegerEnabled = value;
    }

    #endregion
  }
}
