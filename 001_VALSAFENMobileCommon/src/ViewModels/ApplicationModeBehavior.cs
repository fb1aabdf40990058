/*
 * Lists the application mode behaviors with None first, so the enum's default value is None.
 */
namespace VALSAFEN.Mobile.Common.ViewModels
{
    public enum ApplicationModeBehavior
    {
        None,
        Manual,
        AlwaysActive,
        BeaconControl,
        Lifecheck,
    }
}
