/*
 * Gets a thumbnail texture for a file path, and separately supplies a default image.
 */
using UnityEngine;

namespace Scope.Core
{
	public interface IThumbnailImageMap
	{
		Texture2D GetDefaultImage();
		Texture2D GetImageFor(string filePath);
	}
}
