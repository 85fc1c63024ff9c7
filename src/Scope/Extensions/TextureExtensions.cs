/*
 * Casts a Texture to Texture2D, throwing when it is another kind, and converts a Texture2D to
 * another format by copying its pixels into a new texture.
 */
using System;
using UnityEngine;

namespace Scope.Extensions
{
	public static class TextureExtensions
	{
		public static Texture2D ToTexture2D(this Texture texture)
		{
			var tex2D = texture as Texture2D;
			if (texture as Texture2D == null)
			{
				throw new ArgumentException("Given texture was not a Texture2D");
			}
			
			return tex2D;
		}

		public static Texture2D ToFormat(this Texture2D texture2D, TextureFormat newFormat)
		{
			// When the format already matches, the same instance comes back, so the result is not
			// always a separate copy.
			if(texture2D.format != newFormat)
			{
				// The new texture is built without a mip chain.
				var newTexture = new Texture2D(texture2D.width, texture2D.height, newFormat, false);
				newTexture.SetPixels(texture2D.GetPixels());
				newTexture.Apply();
				return newTexture;
			}

			return texture2D;
		}
	}
}
