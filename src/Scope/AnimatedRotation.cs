using System;
using UnityEngine;
using Scope.Publishing;
using Scope.Extensions;
using static Scope.ScopeSDK;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedRotation : AbstractAnimatedProperty<Quaternion>, ISerializationCallbackReceiver
	{
		private static IStoredValueFilter storedValueFilter = new RepairingStoredValueFilter();

		public override Quaternion BaseValue
		{
			get
			{
				// The filtered value is written back, so a corrupt stored quaternion is replaced
				// in the field and persists on the next save.
				base.BaseValue = storedValueFilter.Filter(base.BaseValue);
				return base.BaseValue;
			}
			// Incoming values are repaired and normalized, so localRotation never receives a
			// non-unit quaternion from this setter.
			set => base.BaseValue = value.RepairAndNormalize();
		}

		protected override void Set(ScopeAsset asset, Quaternion value)
		{
			asset.transform.localRotation = value;
		}

		public enum FilterType : int 
		{
			None,
			RepairAndNormalize
		}

		private interface IStoredValueFilter
		{
			FilterType Type { get; }
			Quaternion Filter(Quaternion storedValue);
		}

		private class RepairingStoredValueFilter : IStoredValueFilter
		{
			public FilterType Type => FilterType.RepairAndNormalize;
			public Quaternion Filter(Quaternion storedValue)
			{
				// Replace the corrupt Quaternion on the next save with an identity. Because its corrupt, assume identity instead of attempting
				// to take the weighted average of any keyframes.
				return storedValue.RepairAndNormalize();
			}
		}

		private class NoStoredValueFilter : IStoredValueFilter
		{
			public FilterType Type => FilterType.None;
			public Quaternion Filter(Quaternion storedValue)
			{
				return storedValue;
			}
		}

		public void OnBeforeSerialize()
		{
			//Do Nothing
		}

		public void OnAfterDeserialize()
		{
			// The filter is static, so outside authoring this swap switches every AnimatedRotation
			// to pass-through for the rest of the session.
			if (ARPlatform.PlatformType != ARType.Authoring && storedValueFilter.Type != FilterType.None)
			{
				//if we're not in authoring and storedValue is filtering, swap to no filter to avoid broken quaternions which occur as a result of a bug 
				//which resulted in broken * not commutative.
				storedValueFilter = new NoStoredValueFilter();
			}
		}
    }
}
