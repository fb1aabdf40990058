using System;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Stores the new state in the holder, tells the listeners of the state's kind and then runs the
    /// follow-up work of the transition, if any.
    /// </summary>
    public class StateUpdater<T> : IStateUpdater<T> where T : struct, Enum
    {
        protected readonly ApplicationStateManager Manager;
        private readonly Func<T, StateKind> _kindOf;
        private readonly Action<T> _changed;

        public StateUpdater(ApplicationStateManager manager, Func<T, StateKind> kindOf, Action<T> changed = null)
        {
            Manager = manager;
            _kindOf = kindOf;
            _changed = changed;
        }

        public StateUpdater(ApplicationStateManager manager, StateKind kind, Action<T> changed = null)
            : this(manager, s => kind, changed)
        {
        }

        public virtual void To(T newState, bool needNotification = true)
        {
            Manager.Holder.Set(newState);
            if (needNotification)
            {
                Manager.Notify(_kindOf(newState), newState);
            }

            Changed(newState);
        }

        /// <summary>
        /// The follow-up work of a transition.
        /// </summary>
        protected virtual void Changed(T newState)
        {
            _changed?.Invoke(newState);
        }
    }
}
