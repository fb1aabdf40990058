/*
 * Declares six named channel kinds for the Android app.
 */
namespace VALSAFEN.Mobile.Droid {
	public enum Channels { ConfirmationChannel, StatusChannel, DefaultChannel, NewAlarmChannel, AlarmChangedChannel, LocationChannel }
}
