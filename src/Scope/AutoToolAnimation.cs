/*
 * Drives a linked group of child animations for a tool. Each Animate call clamps PreLoop, copies
 * this animation's timing and wrap modes onto every child, swaps in fixed curves by animation
 * kind, and fades in only the object named by the current tool. PerformAnimation pushes the tuning
 * offsets into the linked animations and sets the container's rotation. The group link is saved as
 * flow indices and restored from them.
 */
using System;
using UnityEngine;
using Scope.Publishing;

using Debug = UnityEngine.Debug;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishAllDataMembers]
	public class AutoToolOptions
	{
		[SerializeField]
		public float deltaScale;

		[SerializeField]
		public Vector3 deltaPosition = Vector3.zero;

		[SerializeField]
		public Vector3 deltaRotation = Vector3.zero;
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AutoToolAnimation : ScopeAnimation, IWorkLinkPublishBehaviour<ScopeFlow>
	{ 		
		[SerializeField]
		public Group animGroup;

		[SerializeField]
		[WorkLinkPublish]
		public GameObject toolContainer;
		
		[SerializeField]
		[WorkLinkPublish]
		private ScaleAnimation scalingAnim;

		[SerializeField]
		[WorkLinkPublish]
		private PositionAnimation poseAnim;

		[SerializeField]
		[WorkLinkPublish]
		private RotationAnimation rotAnim;

		[SerializeField]
		[WorkLinkPublish]
		private RotationAround rotateAround;

		/// <summary>
		/// Axis given to rotateAround.CenterUp, negated when swapSides is set.
		/// </summary>
		[WorkLinkPublish]
		[SerializeField]
		private Vector3 pca_firstComponent = Vector3.up;

		// SWAP SIDE SUPPORT
		[SerializeField]
		[WorkLinkPublish]
		public bool swapSides;

		[SerializeField]
		[WorkLinkPublish]
		private Quaternion initialRotation = Quaternion.identity;
		[SerializeField]
		[WorkLinkPublish]
		private Quaternion reverseRotation = Quaternion.identity;

		//REVERSE ANIMATION SUPPORT
		[SerializeField]
		[WorkLinkPublish]
		public bool reverseAnimations;

		/// <summary>
		/// Fixed curves that Animate assigns to child animations. Translation rises to 1 by 0.2,
		/// holds until 0.6 and returns to 0 at 1.0. The reversed arrays shift the plateau.
		/// </summary>
		static Keyframe[] procedural_translation_keys =
		{
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.2f, 1.0f),
			new Keyframe(0.6f, 1.0f),
			new Keyframe(1.0f, 0.0f)
		};

		static Keyframe[] procedural_translation_keysReversed =
		{
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.4f, 1.0f),
			new Keyframe(0.8f, 1.0f),
			new Keyframe(1.0f, 0.0f)
		};

		static Keyframe[] procedural_rotation_keys =
		{
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.3f, 0.0f),
			new Keyframe(0.5f, 1.0f),
			new Keyframe(0.8f, 1.0f),
			new Keyframe(1.0f, 0.0f)
		};

		static Keyframe[] procedural_rotation_keysReversed =
		{
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.2f, 1.0f),
			new Keyframe(0.5f, 1.0f),
			new Keyframe(0.7f, 0.0f),
			new Keyframe(1.0f, 0.0f)
		};

		/// <summary>
		/// The bolt curves end at a different value than they start: 0 to 1 forward, and 1 to 0
		/// reversed.
		/// </summary>
		static Keyframe[] procedural_bolt_rotation =
		{
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.3f, 0.0f),
			new Keyframe(0.5f, 1.0f),
			new Keyframe(0.8f, 1.0f),
			new Keyframe(1.0f, 1.0f)
		};

		static Keyframe[] procedural_bolt_Reversed =
		{
			new Keyframe(0.0f, 1.0f),
			new Keyframe(0.2f, 1.0f),
			new Keyframe(0.5f, 1.0f),
			new Keyframe(0.7f, 0.0f),
			new Keyframe(1.0f, 0.0f)
		};

		//THIS IS THE USERDEFINED GEOMETRY FIELD
		[SerializeField]
		[WorkLinkPublish]
		private string[] toolsGeo = new string[0];

		// TUNNING SUPPORT
		[SerializeField]
		[WorkLinkPublish]
		private AutoToolOptions tuningOptions = new AutoToolOptions();

		/// <summary>
		/// Index into toolsGeo that picks which object's opacity animation becomes visible.
		/// </summary>
		[SerializeField]
		[WorkLinkPublish]
		private int currentTool;

		private AutoToolAnimation()
		{
		}

		protected override void Init()
		{
			PlaybackCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
			PlaybackCurve.preWrapMode = WrapMode.ClampForever;
			PlaybackCurve.postWrapMode = WrapMode.Loop;
			Name = "AutoTool Animation";

			toolContainer = null;
			animGroup = null;
		}

		/// <summary>
		/// Rebuilds the linked animations' offsets from tuningOptions on every call and ignores
		/// factor and time. The container's world rotation is one of the two stored quaternions.
		/// </summary>
		protected override void PerformAnimation(float factor, float time)
		{
			scalingAnim.DeltaScale = (Vector3.one * tuningOptions.deltaScale);
			rotAnim.OffsetRotation = Quaternion.Euler(tuningOptions.deltaRotation);
			poseAnim.OffsetPosition = tuningOptions.deltaPosition;

			if (swapSides){toolContainer.transform.rotation = reverseRotation;}
			else {toolContainer.transform.rotation = initialRotation;}

		}

		/// <summary>
		/// Indices that stand in for animGroup when serialized, so the group is found again by its
		/// position in the flow. A value of -1 means no group.
		/// </summary>
		[WorkLinkPublish]
		private int animGroup_seqIndex;
		[WorkLinkPublish]
		private int animGroup_stepIndex;
		[WorkLinkPublish]
		private int animGroup_groupIndex;

		/// <summary>
		/// Searches sequences, then steps, then groups for the first reference equal to animGroup
		/// and records its position. All three stay at -1 if the group is absent.
		/// </summary>
		void IWorkLinkPublishBehaviour<ScopeFlow>.BeforeWorkLinkSerialize(ScopeFlow scopeFlowContext)
		{
			animGroup_seqIndex = -1;
			animGroup_stepIndex = -1;
			animGroup_groupIndex = -1;
			for (int seqIndex=0; seqIndex<scopeFlowContext.Sequences.Count; seqIndex++)
			{
				for (int stepIndex=0; stepIndex<scopeFlowContext.Sequences[seqIndex].SequenceSteps.Count; stepIndex++)
				{
					for (int groupIndex=0; groupIndex<scopeFlowContext.Sequences[seqIndex].SequenceSteps[stepIndex].Groups.Count; groupIndex++)
					{
						if (scopeFlowContext.Sequences[seqIndex].SequenceSteps[stepIndex].Groups[groupIndex]==animGroup)
						{
							animGroup_seqIndex = seqIndex;
							animGroup_stepIndex = stepIndex;
							animGroup_groupIndex = groupIndex;
							return;
						}
					}
				}
			}
		 }

		void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkSerialize()
		 {
		 }

		 /// <summary>
		 /// Only seqIndex is checked, so the stored indices must still address a group in the flow
		 /// passed in.
		 /// </summary>
		 void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkDeserialize(ScopeFlow scopeFlowContext)
		 {
			 if (animGroup_seqIndex < 0) { animGroup = null; return; }
			 animGroup = scopeFlowContext.Sequences[animGroup_seqIndex].SequenceSteps[animGroup_stepIndex].Groups[animGroup_groupIndex];
		 }
		 

		public override void Animate(float time)
		{

			// Raised to at least 0.1 because the fade-in below divides by PreLoop.
			PreLoop = (PreLoop >= 0.1f ) ? PreLoop : 0.1f;
			base.Animate(time);
			foreach (Channel c in animGroup.Channels)
			{

				foreach (ScopeAnimation a in c.Animations)
				{


					if (a is RotationAnimation)
					{
						if(reverseAnimations)
						{
							a.PlaybackCurve.keys = procedural_rotation_keysReversed;
						}
						else
						{
							a.PlaybackCurve.keys = procedural_rotation_keys;
						}
					}
					else if (a is PositionAnimation)
					{
						if(reverseAnimations)
						{
							a.PlaybackCurve.keys = procedural_translation_keysReversed;
						}
						else
						{
							a.PlaybackCurve.keys = procedural_translation_keys;
						}
					}
					else if (a is RotationAround)
					{
						if(reverseAnimations)
						{
							a.PlaybackCurve.keys = procedural_bolt_Reversed;
						}
						else
						{
							a.PlaybackCurve.keys = procedural_bolt_rotation;
						}

						if (swapSides) { rotateAround.CenterUp = pca_firstComponent * -1; }
						else { rotateAround.CenterUp = pca_firstComponent; }
					}
					else 
					{
						// Any other kind, including OpacityAnimation, gets a flat curve at 1
						// before the timings are copied.
						a.PlaybackCurve = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

					}

					// Every child shares this animation's timing and wrap modes, so editing them
					// here affects the whole group.
					a.PreLoop = PreLoop;
					a.StartTime = StartTime;
					a.Duration = Duration;
					a.PostLoop = PostLoop;

					a.PlaybackCurve.preWrapMode = PlaybackCurve.preWrapMode;
					a.PlaybackCurve.postWrapMode = PlaybackCurve.postWrapMode;

					if (a is OpacityAnimation)
					{

						OpacityAnimation opc = (OpacityAnimation)a;

						// Alpha stays 0 unless the object's name equals toolsGeo[currentTool] and
						// time lies in the window. For example, StartTime 2, PreLoop 0.5 and time
						// 1.75 give (1.75 - 2 + 0.5) / 0.5 = 0.5. With the window ending at 5,
						// time 4.8 gives 0.2 / 0.5 = 0.4.
						opc.TargetAlpha = 0.0f;
						if (opc.gameObject.name == toolsGeo[currentTool])
						{
							if (time >= StartTime - PreLoop && time <= StartTime + Duration + PostLoop)
							{
								opc.TargetAlpha = 1.0f;
								if (time <= StartTime)
								{
									opc.TargetAlpha = (time - StartTime + PreLoop) / PreLoop;
								}

								// The fade-out is checked last, so within the final 0.5 seconds it
								// overrides the fade-in value.
								if (time >= (StartTime + Duration + PostLoop) - 0.5f)
								{
									opc.TargetAlpha = ((StartTime + Duration + PostLoop) - time) / 0.5f;
								}

							}
						}

					}
				}
			}
		}

		public override int Priority
		{
			get
			{
				return 0;
			}
		}
	}
}
