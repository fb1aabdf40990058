namespace VALSAFEN.Mobile.Common.Service.Tracking.Interfaces
{
    public interface IGpsSettingManager
    {
        /// <summary>
        /// Called after the location accuracy setting changes so tracking can apply it.
        /// </summary>
        void AccuracySettingChanged();
    }
}
