using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Base serializable class for timeline fragment data. All fragment classes should inherit from this type.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class BaseTimeLineFragment : ITimeLineFragment
	{
		/// <summary>
		/// Fragments that target several nodes use "nodes"; otherwise the single "node" value is
		/// wrapped as a one-element sequence. When "node" is missing, that is a sequence containing
		/// 0.
		/// </summary>
		public IEnumerable<int> NodeIds => NodeIdCollection ?? NodeIdAsEnumerator();
		

		/// <summary>
		/// These keys are the JSON field names of the bundle format; renaming them breaks reading
		/// existing bundles.
		/// </summary>
		public const string START_TIME_KEY = "startTime";
		public const string END_TIME_KEY = "endTime";
		public const string EFFECTOR_TYPE_KEY = "effectorType";
		public const string NODE_KEY = "node";
		public const string NODES_KEY = "nodes";
		public const string EASING_KEY = "easing";
		public const string REVERSED_KEY = "reversed";
		public const string LOOP_COUNT_KEY = "loopCount";

		/// <summary> Seconds from timeline start. </summary>
		[JsonProperty(START_TIME_KEY)]
		public float StartTime { get; set; }

		/// <summary> Seconds from timeline start. </summary>
		[JsonProperty(END_TIME_KEY)]
		public float EndTime { get; set; }

		/// <summary>
		/// Ignored whenever "nodes" is present, because NodeIdCollection takes precedence.
		/// </summary>
		[JsonProperty(NODE_KEY)]
		public int NodeId { get; set; }

		[JsonProperty(NODES_KEY)]
		public IEnumerable<int> NodeIdCollection { get; set; }

		[JsonProperty(EASING_KEY)]
		public TimeLineEasingType Easing { get; set; }

		[JsonProperty(REVERSED_KEY)]
		public bool Reversed { get; set; }
		

		/// <summary>
		/// Number of loops to play.
		/// </summary>
		[JsonProperty(LOOP_COUNT_KEY)]
		public int LoopCount { get; set; } = 1;
		

		/// <summary>
		/// Built lazily by an iterator, so NodeId is read each time the sequence is enumerated, not
		/// when NodeIds is first accessed.
		/// </summary>
		private IEnumerable<int> NodeIdAsEnumerator()
		{
			yield return NodeId;
		}
	}
}
