/*
 * Sound mode: None (zero, the default), Muted or Silent.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum SoundMode
    {
        None = 0,
        Muted,
        Silent        
    }
}
