/*
 * Exposes one flag, IsUI, used for debug behaviour.
 */
namespace VALSAFEN.Mobile.Common.Helpers
{
    public interface IDebugHelper
    {
        bool IsUI { get; }
    }
}
