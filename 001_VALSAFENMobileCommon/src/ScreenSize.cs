/*
 * Holds a screen's width and height as two settable integers.
 */
namespace VALSAFEN.Mobile.Common
{
    public class ScreenSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
