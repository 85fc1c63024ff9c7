/*
 * Restores a GuidComponent's identifier by converting the JSON "guid" token to a Guid through the
 * shared deserializer and passing it to SetGuid; no other key is read.
 */
using Scope.Publishing;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader.Components
{
    public class GuidComponentSerializer: BaseSerializer<GuidComponent>
    {
        public GuidComponentSerializer(IWorkLinkDeserializer deserializer)
            : base(deserializer)
        {
        }

        public override async Task DeserializeAsync(GuidComponent component, JObject json)
        {
            var guid = await deserializer.DeserializeJTokenToObject<Guid>(json["guid"]);
            component.SetGuid(guid);
        }
    }
}
