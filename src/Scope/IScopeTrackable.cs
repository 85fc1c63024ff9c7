/*
 * Something the AR system tracks: it has a name, display name, asset paths, id, transform, center
 * and pivot, and raises Detected, Lost and OnUpdate. NotifyDetected and NotifyLost let outside
 * code report detection changes, and IsValid pairs with a settable ValidationError.
 */
namespace Scope
{
	public interface IScopeTrackable
	{
		event System.EventHandler Detected;
		event System.EventHandler Lost;
		event System.EventHandler OnUpdate;

		Modality Mode { get; set; }

		string Name { get; set; }
		string DisplayName { get; set; }

		string[] AssetPaths { get; set; }
		bool PrimaryAlignmentTarget { get; set; }

		string PseudoUniqueID { get; }
		/// <summary>
		/// Nullable, so a trackable may carry no index.
		/// </summary>
		int? Create2TrackerIndex { get; set; }

		System.Guid Id { get; set; }

		UnityEngine.Transform Transform { get; }

		UnityEngine.Vector3 Center { get; }
		UnityEngine.Vector3 Pivot { get; }

		bool IsCurrentlyDetected { get; }

		void NotifyDetected();

		void NotifyLost();

		bool IsValid { get; }

		string ValidationError { get; set; }
	}
}
