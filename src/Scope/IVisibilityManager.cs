/*
 * Service that activates groups and assets, sets visibility and modality, and applies per-asset
 * visibility and custom-material overrides tagged with a VisibilityOverrideSource. Clearing works
 * on one asset or many, and the plural clears take an optional nullable source that defaults to
 * null. Every override and clear method has recalculateChildren defaulting to true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope
{
	public interface IVisibilityManager : Core.IService
	{
		void Activate(List<Group> groups, IEnumerable<ScopeAsset> scopeAssetsBreadthFirst);

		void SetVisibilityAndModality(Modality modality);

		void OverrideVisibility(ScopeAsset asset, Visibility visibility, VisibilityOverrideSource source, bool recalculateChildren = true);
		void ClearVisibilityOverrides(IEnumerable<ScopeAsset> assets, VisibilityOverrideSource? overrideSource = default(VisibilityOverrideSource?), bool recalculateChildren = true);
		void ClearVisibilityOverride(ScopeAsset asset, bool recalculateChildren = true);
		void OverrideCustomMaterial(ScopeAsset asset, Material material, VisibilityOverrideSource source, bool recalculateChildren = true);
		void ClearCustomMaterialOverrides(IEnumerable<ScopeAsset> assets, VisibilityOverrideSource? overrideSource = default(VisibilityOverrideSource?), bool recalculateChildren = true);
		void ClearCustomMaterialOverride(ScopeAsset asset, bool recalculateChildren = true);
	}
}
