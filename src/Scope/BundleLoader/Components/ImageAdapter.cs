/*
 * Wraps a UI Image behind IComponentSpriteAdapter, so sprite code can read and replace the sprite
 * without knowing the concrete component type. Create is a factory form of the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components {
  public class ImageAdapter : IComponentSpriteAdapter {
    private Image image;
    public ImageAdapter(Component component) {
      if (component == null) {
        throw new System.ArgumentNullException(nameof(component));
      }
      // A non-null component of another type makes this cast throw InvalidCastException.
      this.image = (Image)component;
      if (this.image == null) {
        throw new System.InvalidCastException(nameof(component));
      }
    }
    public Sprite Sprite {
      get {
        return image.sprite;
      }
      set {
        image.sprite = value;
      }
    }

    public static IComponentSpriteAdapter Create(Component component) {
      return new ImageAdapter(component);
    }
  }
}
