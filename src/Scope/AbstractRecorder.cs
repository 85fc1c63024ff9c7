/*
 * Unity component that keeps a ScopeAsset given through CacheScopeAsset and, on Clear, resets
 * every property its subclass lists back to its base value.
 */
using System;
using UnityEngine;

namespace Scope
{
  [Serializable]
  public abstract class AbstractRecorder : MonoBehaviour
  {
    [SerializeField]
    protected ScopeAsset Asset;

    public void CacheScopeAsset(ScopeAsset asset)
    {
      Asset = asset;
    }

    public void Clear()
    {
      foreach (var prop in Properties)
      {
        prop.Reset(Asset);
      }
    }

    protected abstract IAnimatedProperty[] Properties { get; }
  }
}
