/*
 * Reads all timelines from an extension body into a dictionary keyed by timeline Guid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public interface ITimeLineDataDeserializer
    {
        Dictionary<Guid, ITimeLine> Deserialize(JToken extensionBody);
    }
}
