namespace VALSAFEN.Mobile.Common.Handlers
{
    /// <summary>
    /// The position handler the movement and rest-position function tests listen to, kept apart
    /// from the man-down one so a test never touches man-down detection.
    /// </summary>
    public class FunctionTestDevicePositionHandler : DevicePositionHandler
    {
    }
}
