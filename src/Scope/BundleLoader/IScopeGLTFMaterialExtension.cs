/*
 * Creates a material from a glTF extension property, fetching textures through the supplied
 * texture getter.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IScopeGLTFMaterialExtension
	{
		public Task<Material> CreateMaterialFromExtensionBody(JProperty extensionBody, GetTextureForIndex getTexture);
	}
}
