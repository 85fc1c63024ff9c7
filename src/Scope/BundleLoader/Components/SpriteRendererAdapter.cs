/*
 * Wraps a SpriteRenderer behind IComponentSpriteAdapter, so sprite code can get and set its sprite
 * the same way as on a UI Image. Create is a factory form of the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components {
  public class SpriteRendererAdapter : IComponentSpriteAdapter {
    private SpriteRenderer spriteRenderer;
    public SpriteRendererAdapter(Component component) {
      if (component == null) {
        throw new System.ArgumentNullException(nameof(component));
      }
      // A non-null component that is not a SpriteRenderer makes this cast throw
      // InvalidCastException.
      this.spriteRenderer = (SpriteRenderer)component;
      if (this.spriteRenderer == null) {
        throw new System.InvalidCastException(nameof(component));
      }
    }
    public Sprite Sprite {
      get {
        return spriteRenderer.sprite;
      }
      set {
        spriteRenderer.sprite = value;
      }
    }

    public static IComponentSpriteAdapter Create(Component component) {
      return new SpriteRendererAdapter(component);
    }
  }
}
