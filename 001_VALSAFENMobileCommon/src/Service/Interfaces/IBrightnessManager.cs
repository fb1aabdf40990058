/*
 * Switches screen brightness to minimum or back to default.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IBrightnessManager
    {
        void SetMinBrightness();
        void SetDefaultBrightness();
    }
}
