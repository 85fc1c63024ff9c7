/*
 * Holds at most one UI state object per type key. A state is registered once and fetched with the
 * same type.
 */
using System;
using System.Collections.Generic;

namespace Scope.Core.UI
{
    public class UIStateContainer : IUIStateContainer
    {
        Dictionary<Type, IUIState> container;

        public UIStateContainer()
        {
            container = new Dictionary<Type, IUIState>();
        }


        /// <summary>
        /// The key is T, not the runtime type of the state, so a state must be fetched with the
        /// same T used to register it. Registering the same T twice throws.
        /// </summary>
        public void RegisterState<T>(IUIState state) where T : IUIState
        {
            var stateType = typeof(T);
            if (container.ContainsKey(stateType))
            {
                throw new InvalidOperationException("Container already contains a state for type [" + stateType.Name + "]");
            }
            container.Add(stateType, state);
        }

        public T GetState<T>()  where T : IUIState
        {
            var stateType = typeof(T);
            IUIState suspectedState;
            // A type that was never registered throws here instead of returning a default.
            if (!container.TryGetValue(stateType, out suspectedState))
            {
                //hard fail
                throw new InvalidOperationException("Container does not contain a state of type [" + stateType.Name + "]");
            }
            return (T)suspectedState;
        }

    }
}
