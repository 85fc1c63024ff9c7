/*
 * A selectable that forwards selection to an ITrigger passed in through Initialize, and whose
 * selection-sync flag mirrors the trigger's. Initialize must run before any selection, because
 * OnSelectedNoCallback calls the trigger directly.
 */
using System;
using UnityEngine;

namespace Scope
{
    [RequireComponent(typeof(Collider))]
    public class Create2Selectable : Selectable
    {
        public ITrigger Trigger
        {
            get;
            private set;
        }

        public override bool SynchronizeSelectionEvent
        {
            get
            {
                // Without a trigger, selection is not synchronized.
                return Trigger?.SynchronizeSelectionEvent ?? false;
            }
        }

        public void Initialize(ITrigger trigger)
        {
            Trigger = trigger ?? throw new ArgumentNullException(nameof(trigger));
        }

        public override void OnSelectedNoCallback()
        {
            Trigger.Action();
        }

        public override void OnSelected()
        {
            // The trigger's action runs before the base selection handling.
            OnSelectedNoCallback();
            base.OnSelected();
        }
    }
}
