/*
 * Builds per-step UI data from each property of the UI extension body, keyed by step ID and each
 * with a new component deserializer. Entries raising FailedToCreateStepUIException are logged and
 * skipped, while other exceptions, including a repeated step ID from Dictionary.Add, propagate.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class UIDataDeserializer : IUIDataDeserializer
    {
        public Dictionary<Guid, IStepUIData> Deserialize(JToken uiDataExtensionBody)
        {
            var data = new Dictionary<Guid, IStepUIData>();
            foreach (var uiData in uiDataExtensionBody)
            {
                try
                {
                    var stepUIData = new StepUIData((JProperty) uiData, new StepUIComponentDeserializer());
                    data.Add(stepUIData.StepID, stepUIData);
                }
                catch (FailedToCreateStepUIException e)
                {
                    Debug.LogException(e);
                }
            }

            return data;
        }
    }
}
