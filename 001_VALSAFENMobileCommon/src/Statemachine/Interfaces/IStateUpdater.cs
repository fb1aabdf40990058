/*
 * Declares the basic state setter. To takes the new state and a needNotification flag that is true
 * by default. Because T is contravariant, an updater for a base type can stand in for one of a
 * derived type.
 */
namespace VALSAFEN.Mobile.Common.Statemachine.Interfaces
{
    public interface IStateUpdater<in T>
    {
        void To(T newState, bool needNotification = true);
    }
}
