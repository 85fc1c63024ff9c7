/*
 * Declares a serializer that converts an object of any type into a Json.NET token.
 */
using System.Linq.Expressions;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IWorkLinkSerializer
    {
        JToken SerializeObjectToJToken<T>(T obj);
    }
}
