/*
 * Base for a property that keeps a serialized, published base value and, on Reset, writes it onto
 * a ScopeAsset through the subclass's Set.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
  public abstract class AbstractAnimatedProperty<T> : IAnimatedProperty
  {
    public virtual T BaseValue { get => baseValue; set => baseValue = value; } // Exists for Serialization.

    public void Reset(ScopeAsset asset)
    {
      this.Set(asset, this.BaseValue);
    }

    protected abstract void Set(ScopeAsset asset, T value);

    [WorkLinkPublish]
    [SerializeField]
    protected T baseValue;
  }
}
