// Designer class of Resources.resx: one property per text.
using System.Globalization;
using System.Resources;

namespace VALSAFEN.Mobile.Common.Properties
{
    /// <summary>
    /// The app's texts, looked up in the embedded Resources.resx.
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new ResourceManager("VALSAFEN.Mobile.Common.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Null uses the UI culture of the current thread.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string AboutTitle => ResourceManager.GetString("AboutTitle", Culture);

        public static string AcceptAlarmButton => ResourceManager.GetString("AcceptAlarmButton", Culture);

        public static string Active => ResourceManager.GetString("Active", Culture);

        public static string AgreementButtonText => ResourceManager.GetString("AgreementButtonText", Culture);

        public static string AgreementText => ResourceManager.GetString("AgreementText", Culture);

        public static string AgreementViewTitle => ResourceManager.GetString("AgreementViewTitle", Culture);

        public static string AlarmChangeTone => ResourceManager.GetString("AlarmChangeTone", Culture);

        public static string AlarmChangedNotificationTitle => ResourceManager.GetString("AlarmChangedNotificationTitle", Culture);

        public static string AlarmDetailsTitle => ResourceManager.GetString("AlarmDetailsTitle", Culture);

        public static string AlarmListTitle => ResourceManager.GetString("AlarmListTitle", Culture);

        public static string AlarmNotSentProblem => ResourceManager.GetString("AlarmNotSentProblem", Culture);

        public static string AlarmSettingsTitle => ResourceManager.GetString("AlarmSettingsTitle", Culture);

        public static string AlarmsTitle => ResourceManager.GetString("AlarmsTitle", Culture);

        public static string AllowedToProcessMyData => ResourceManager.GetString("AllowedToProcessMyData", Culture);

        public static string ApplicationHeaderTitle => ResourceManager.GetString("ApplicationHeaderTitle", Culture);

        public static string ApplicationModeText => ResourceManager.GetString("ApplicationModeText", Culture);

        public static string ApplicationNameTitle => ResourceManager.GetString("ApplicationNameTitle", Culture);

        public static string AudioDevicesTitle => ResourceManager.GetString("AudioDevicesTitle", Culture);

        public static string AudioSystem => ResourceManager.GetString("AudioSystem", Culture);

        public static string AutostartControlText => ResourceManager.GetString("AutostartControlText", Culture);

        public static string AutostartHeaderTitle => ResourceManager.GetString("AutostartHeaderTitle", Culture);

        public static string AutostartTitle => ResourceManager.GetString("AutostartTitle", Culture);

        public static string BackgroundExecution => ResourceManager.GetString("BackgroundExecution", Culture);

        public static string BackgroundHint => ResourceManager.GetString("BackgroundHint", Culture);

        public static string BeaconMonitorTitle => ResourceManager.GetString("BeaconMonitorTitle", Culture);

        public static string BluetoothButtonsSettingsTitle => ResourceManager.GetString("BluetoothButtonsSettingsTitle", Culture);

        public static string ButtonNotConnectedProblem => ResourceManager.GetString("ButtonNotConnectedProblem", Culture);

        public static string ButtonReconnection => ResourceManager.GetString("ButtonReconnection", Culture);

        public static string CalibrateAccelerometerTitle => ResourceManager.GetString("CalibrateAccelerometerTitle", Culture);

        public static string CallingTitle => ResourceManager.GetString("CallingTitle", Culture);

        public static string Cancel => ResourceManager.GetString("Cancel", Culture);

        public static string CheckStatus => ResourceManager.GetString("CheckStatus", Culture);

        public static string Clear => ResourceManager.GetString("Clear", Culture);

        public static string CloseAlarmButton => ResourceManager.GetString("CloseAlarmButton", Culture);

        public static string CloseAppTitle => ResourceManager.GetString("CloseAppTitle", Culture);

        public static string Code => ResourceManager.GetString("Code", Culture);

        public static string ConfigManagedByAdmin => ResourceManager.GetString("ConfigManagedByAdmin", Culture);

        public static string ConnectionProblem => ResourceManager.GetString("ConnectionProblem", Culture);

        public static string ConnectivityTitle => ResourceManager.GetString("ConnectivityTitle", Culture);

        public static string Countdown => ResourceManager.GetString("Countdown", Culture);

        public static string Country => ResourceManager.GetString("Country", Culture);

        public static string DemoMode => ResourceManager.GetString("DemoMode", Culture);

        public static string Disabled => ResourceManager.GetString("Disabled", Culture);

        public static string DragerSettingsTitle => ResourceManager.GetString("DragerSettingsTitle", Culture);

        public static string EmailCodeHint => ResourceManager.GetString("EmailCodeHint", Culture);

        public static string EmailPlaceHolder => ResourceManager.GetString("EmailPlaceHolder", Culture);

        public static string EmailTitle => ResourceManager.GetString("EmailTitle", Culture);

        public static string EmailValidationHint => ResourceManager.GetString("EmailValidationHint", Culture);

        public static string EmergencyStopped => ResourceManager.GetString("EmergencyStopped", Culture);

        public static string EmergencyTitle => ResourceManager.GetString("EmergencyTitle", Culture);

        public static string EmptyUrlProblem => ResourceManager.GetString("EmptyUrlProblem", Culture);

        public static string EnableAudioHandler => ResourceManager.GetString("EnableAudioHandler", Culture);

        public static string EnableUpdateNotification => ResourceManager.GetString("EnableUpdateNotification", Culture);

        public static string Enabled => ResourceManager.GetString("Enabled", Culture);

        public static string ErrorLogTitle => ResourceManager.GetString("ErrorLogTitle", Culture);

        public static string FendemexMail => ResourceManager.GetString("FendemexMail", Culture);

        public static string FendemexMailTitle => ResourceManager.GetString("FendemexMailTitle", Culture);

        public static string FendemexTel => ResourceManager.GetString("FendemexTel", Culture);

        public static string FendemexTelTitle => ResourceManager.GetString("FendemexTelTitle", Culture);

        public static string FendemexUrl => ResourceManager.GetString("FendemexUrl", Culture);

        public static string FendemexUrlTitle => ResourceManager.GetString("FendemexUrlTitle", Culture);

        public static string FirstNamePlaceHolder => ResourceManager.GetString("FirstNamePlaceHolder", Culture);

        public static string FirstNameTitle => ResourceManager.GetString("FirstNameTitle", Culture);

        public static string ForbiddenState => ResourceManager.GetString("ForbiddenState", Culture);

        public static string Forget => ResourceManager.GetString("Forget", Culture);

        public static string ForgetDragerDevice => ResourceManager.GetString("ForgetDragerDevice", Culture);

        public static string FunctionTestFailed => ResourceManager.GetString("FunctionTestFailed", Culture);

        public static string FunctionTestPassed => ResourceManager.GetString("FunctionTestPassed", Culture);

        public static string FunctionTestTitle => ResourceManager.GetString("FunctionTestTitle", Culture);

        public static string GSMNumberTitle => ResourceManager.GetString("GSMNumberTitle", Culture);

        public static string Help => ResourceManager.GetString("Help", Culture);

        public static string HideOwnAlarms => ResourceManager.GetString("HideOwnAlarms", Culture);

        public static string HomeTitle => ResourceManager.GetString("HomeTitle", Culture);

        public static string Inactive => ResourceManager.GetString("Inactive", Culture);

        public static string InfoHeaderTitle => ResourceManager.GetString("InfoHeaderTitle", Culture);

        public static string InstructionManualUrl => ResourceManager.GetString("InstructionManualUrl", Culture);

        public static string IntroPage2Text3_1 => ResourceManager.GetString("IntroPage2Text3_1", Culture);

        public static string IntroPage2Text4 => ResourceManager.GetString("IntroPage2Text4", Culture);

        public static string IntroPage2Text5 => ResourceManager.GetString("IntroPage2Text5", Culture);

        public static string IntroPage2Text6 => ResourceManager.GetString("IntroPage2Text6", Culture);

        public static string IntroPage2Text7 => ResourceManager.GetString("IntroPage2Text7", Culture);

        public static string IntroPage2Text8 => ResourceManager.GetString("IntroPage2Text8", Culture);

        public static string LIfecheckFiredNotification => ResourceManager.GetString("LIfecheckFiredNotification", Culture);

        public static string LastNamePlaceHolder => ResourceManager.GetString("LastNamePlaceHolder", Culture);

        public static string LastNameTitle => ResourceManager.GetString("LastNameTitle", Culture);

        public static string LifechcheckOnDisconnection => ResourceManager.GetString("LifechcheckOnDisconnection", Culture);

        public static string Lifecheck => ResourceManager.GetString("Lifecheck", Culture);

        public static string LifecheckDuration => ResourceManager.GetString("LifecheckDuration", Culture);

        public static string LifecheckIsRunning => ResourceManager.GetString("LifecheckIsRunning", Culture);

        public static string LifecheckOnDisconnection => ResourceManager.GetString("LifecheckOnDisconnection", Culture);

        public static string LifecheckOnDisconnectionActiveInCharger => ResourceManager.GetString("LifecheckOnDisconnectionActiveInCharger", Culture);

        public static string LifecheckOnDisconnectionHint => ResourceManager.GetString("LifecheckOnDisconnectionHint", Culture);

        public static string LifecheckStopped => ResourceManager.GetString("LifecheckStopped", Culture);

        public static string LifecheckTitle => ResourceManager.GetString("LifecheckTitle", Culture);

        public static string LocalLogTitle => ResourceManager.GetString("LocalLogTitle", Culture);

        public static string LocationTrackingTitle => ResourceManager.GetString("LocationTrackingTitle", Culture);

        public static string LogTitle => ResourceManager.GetString("LogTitle", Culture);

        public static string LoudNotification => ResourceManager.GetString("LoudNotification", Culture);

        public static string MandownCoundownNotification => ResourceManager.GetString("MandownCoundownNotification", Culture);

        public static string MandownFiredNotification => ResourceManager.GetString("MandownFiredNotification", Culture);

        public static string MandownRestPositionHintForIs655 => ResourceManager.GetString("MandownRestPositionHintForIs655", Culture);

        public static string MandownStopped => ResourceManager.GetString("MandownStopped", Culture);

        public static string MandownTitle => ResourceManager.GetString("MandownTitle", Culture);

        public static string MapPermissionHint => ResourceManager.GetString("MapPermissionHint", Culture);

        public static string MaxRestNoiseTitle => ResourceManager.GetString("MaxRestNoiseTitle", Culture);

        public static string MessagesTitle => ResourceManager.GetString("MessagesTitle", Culture);

        public static string NONE => ResourceManager.GetString("NONE", Culture);

        public static string NewAlarmNotificationTitle => ResourceManager.GetString("NewAlarmNotificationTitle", Culture);

        public static string NewAlarmTone => ResourceManager.GetString("NewAlarmTone", Culture);

        public static string No => ResourceManager.GetString("No", Culture);

        public static string NotGrantedReload => ResourceManager.GetString("NotGrantedReload", Culture);

        public static string OK => ResourceManager.GetString("OK", Culture);

        public static string OrganizationPlaceholder => ResourceManager.GetString("OrganizationPlaceholder", Culture);

        public static string OrganizationTitle => ResourceManager.GetString("OrganizationTitle", Culture);

        public static string PhoneNumberPlaceholder => ResourceManager.GetString("PhoneNumberPlaceholder", Culture);

        public static string PhoneNumberTitle => ResourceManager.GetString("PhoneNumberTitle", Culture);

        public static string PressHomeButton => ResourceManager.GetString("PressHomeButton", Culture);

        public static string PrivacyPolicy => ResourceManager.GetString("PrivacyPolicy", Culture);

        public static string PrivacyPolicyUrl => ResourceManager.GetString("PrivacyPolicyUrl", Culture);

        public static string PrivacyPolicyUrlTitle => ResourceManager.GetString("PrivacyPolicyUrlTitle", Culture);

        public static string ProfileTitle => ResourceManager.GetString("ProfileTitle", Culture);

        public static string QrTitle => ResourceManager.GetString("QrTitle", Culture);

        public static string Quit => ResourceManager.GetString("Quit", Culture);

        public static string RedButtonTestText => ResourceManager.GetString("RedButtonTestText", Culture);

        public static string RedButtonTitle => ResourceManager.GetString("RedButtonTitle", Culture);

        public static string RefreshTitle => ResourceManager.GetString("RefreshTitle", Culture);

        public static string RegistrationTitle => ResourceManager.GetString("RegistrationTitle", Culture);

        public static string RescuePlanTitle => ResourceManager.GetString("RescuePlanTitle", Culture);

        public static string ResetAccelerometerCalibrationTitle => ResourceManager.GetString("ResetAccelerometerCalibrationTitle", Culture);

        public static string RestPositionTitle => ResourceManager.GetString("RestPositionTitle", Culture);

        public static string RestrictedPermissions => ResourceManager.GetString("RestrictedPermissions", Culture);

        public static string ReviewRescuePlan => ResourceManager.GetString("ReviewRescuePlan", Culture);

        public static string SelcetAlarmTone => ResourceManager.GetString("SelcetAlarmTone", Culture);

        public static string SelectAlarmTone => ResourceManager.GetString("SelectAlarmTone", Culture);

        public static string SendButton => ResourceManager.GetString("SendButton", Culture);

        public static string SendProtocol => ResourceManager.GetString("SendProtocol", Culture);

        public static string SendTestEmergencyHint => ResourceManager.GetString("SendTestEmergencyHint", Culture);

        public static string SendTestLifecheckHint => ResourceManager.GetString("SendTestLifecheckHint", Culture);

        public static string SendValidationCode => ResourceManager.GetString("SendValidationCode", Culture);

        public static string SettingsTitle => ResourceManager.GetString("SettingsTitle", Culture);

        public static string SkypeTitle => ResourceManager.GetString("SkypeTitle", Culture);

        public static string SoundTitle => ResourceManager.GetString("SoundTitle", Culture);

        public static string StartEmergencyTitle => ResourceManager.GetString("StartEmergencyTitle", Culture);

        public static string StartLifecheckTitle => ResourceManager.GetString("StartLifecheckTitle", Culture);

        public static string StartRemoteLifecheckTitle => ResourceManager.GetString("StartRemoteLifecheckTitle", Culture);

        public static string StartTrackingButtonTitle => ResourceManager.GetString("StartTrackingButtonTitle", Culture);

        public static string Stop => ResourceManager.GetString("Stop", Culture);

        public static string StopCalling => ResourceManager.GetString("StopCalling", Culture);

        public static string StopTrackingButtonTitle => ResourceManager.GetString("StopTrackingButtonTitle", Culture);

        public static string TrackingSettingsTitle => ResourceManager.GetString("TrackingSettingsTitle", Culture);

        public static string TrafficLight => ResourceManager.GetString("TrafficLight", Culture);

        public static string TrafficLightTitle => ResourceManager.GetString("TrafficLightTitle", Culture);

        public static string UnknownProblem => ResourceManager.GetString("UnknownProblem", Culture);

        public static string UserSettingHeaderTitle => ResourceManager.GetString("UserSettingHeaderTitle", Culture);

        public static string Validate => ResourceManager.GetString("Validate", Culture);

        public static string WiredHeadset => ResourceManager.GetString("WiredHeadset", Culture);

        public static string WirelessHeadset => ResourceManager.GetString("WirelessHeadset", Culture);

        public static string XCoverButtonSelectTitle => ResourceManager.GetString("XCoverButtonSelectTitle", Culture);

        public static string XCoverEmergencyButton => ResourceManager.GetString("XCoverEmergencyButton", Culture);

        public static string XCoverPttButton => ResourceManager.GetString("XCoverPttButton", Culture);

        public static string XCoverSettingsHint => ResourceManager.GetString("XCoverSettingsHint", Culture);

        public static string XCoverTitle => ResourceManager.GetString("XCoverTitle", Culture);

        public static string Yes => ResourceManager.GetString("Yes", Culture);

        public static string YouShouldRunFunctionTest => ResourceManager.GetString("YouShouldRunFunctionTest", Culture);
    }
}
