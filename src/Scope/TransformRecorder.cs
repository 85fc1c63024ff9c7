using UnityEngine;
using Scope.Publishing;

namespace Scope {
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[WorkLinkPublishIncludeSuperClass]
	public class TransformRecorder : AbstractRecorder, ISerializationCallbackReceiver {
		[SerializeField]
		[WorkLinkPublish]
		private AnimatedPos position = new AnimatedPos();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedRotation rotation = new AnimatedRotation();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedScale scale = new AnimatedScale();

		[SerializeField]
		[WorkLinkPublish]
		private Vector3 originalPivot = Vector3.zero;

		[SerializeField]
		[WorkLinkPublish]
		private Vector3 adjustedPivot = Vector3.zero;

		private const string PIVOT_CLONE_MESH_NAME_SUFFIX = "_PIVOT_CLONE_";
		private Mesh copiedMeshWithAdjustedPivot;
		private Mesh originalSharedMesh;
		private bool MeshFilterSet = false;
		private MeshFilter _meshFilter;
		protected MeshFilter MeshFilter {
			get {
				// The flag caches a null result too, so GetComponent runs only once even when no
				// MeshFilter exists.
				if (false == MeshFilterSet) {
					MeshFilterSet = true;
					_meshFilter = GetComponent<MeshFilter>();
				}
				return _meshFilter;
			}
		}

		public AnimatedPos Position {
			get { return position; }
			set { position = value; }
		}

		public AnimatedRotation Rotation {
			get { return rotation; }
			set { rotation = value; }
		}

		public AnimatedScale Scale {
			get { return scale; }
			set { scale = value; }
		}

		private IAnimatedProperty[] _properties;
		protected override IAnimatedProperty[] Properties
		{
			get
			{
				if (_properties == null)
				{
					_properties = new IAnimatedProperty[]
					{
						position, rotation, scale
					};
				}
				return _properties;
			}
		}

		protected void Awake() {
			InitializeCopiedMesh();
		}

		private void InitializeCopiedMesh() {
			// Only clones the mesh when the pivot actually moved, leaving shared meshes untouched
			// otherwise.
			if (false == originalPivot.VeryNear(adjustedPivot, 1e-09f)) {
				MeshFilter filter = MeshFilter;
				if (filter != null && filter.sharedMesh != null) {
					EnsureHavePivotClonedMesh(filter);
					UpdateCopiedMeshPivot(filter, false);
				}
			}
		}

		private void EnsureHavePivotClonedMesh(MeshFilter filter) {
			if (copiedMeshWithAdjustedPivot == null) {
				originalSharedMesh = filter.sharedMesh;
				// Edits go to a private clone so other objects sharing the original mesh are not
				// changed.
				copiedMeshWithAdjustedPivot = Instantiate(originalSharedMesh);
				copiedMeshWithAdjustedPivot.name = originalSharedMesh.name + PIVOT_CLONE_MESH_NAME_SUFFIX;
				filter.sharedMesh = copiedMeshWithAdjustedPivot;
			}
		}

		private Vector3 UpdateCopiedMeshPivot(MeshFilter filter, bool compensateChildren) {
			EnsureHavePivotClonedMesh(filter);
			Vector3 modelDeltaToNewPivot = GetModelSpaceDeltaToNewPivot(copiedMeshWithAdjustedPivot, adjustedPivot);
			MoveMeshVertices(copiedMeshWithAdjustedPivot, modelDeltaToNewPivot);

			// Moving the object by the world delta and children back keeps both the mesh and
			// children visually fixed.
			if (compensateChildren) {
				Vector3 worldDelta = transform.TransformVector(modelDeltaToNewPivot);
				gameObject.transform.position += worldDelta;
				foreach (Transform child in gameObject.transform) {
					child.transform.position -= worldDelta;
				}
			}
			return modelDeltaToNewPivot;
		}

		private static Vector3 GetPivotForMesh(Mesh mesh) {
			// If the center is 0, the result is 0.  Otherwise, if the result is negative the mesh is sunk below the origin by an amount equal to the
			// offset, so the negative of the offset puts the pivot at the origin.  In the positive case (mesh is offset above the origin), the positive
			// offset puts the pivot at the origin.
			return Util.Div(-mesh.bounds.center, mesh.bounds.extents);
		}

		private static Vector3 GetModelSpaceDeltaToNewPivot(Mesh mesh, Vector3 newPivot) {
			// The existing mesh has the .bounds.center as the pivot, so to move the pivot we need to move the points by the opposite amount.
			Vector3 originalPivot = GetPivotForMesh(mesh);
			// Example: new pivot (0,1,0), current (0,0,0), extents (2,3,1) gives a delta of
			// (0,3,0); vertices move by -3 in y.
			return Vector3.Scale(newPivot - originalPivot, mesh.bounds.extents);
		}

		private static void MoveMeshVertices(Mesh mesh, Vector3 delta) {
			Vector3[] vertices = mesh.vertices;
			for (int i = 0; i < vertices.Length; i++) {
				vertices[i] -= delta;
			}
			mesh.vertices = vertices;
			// Bounds are recalculated so later pivot calculations read the moved mesh.
			mesh.RecalculateBounds();
		}

		public void OnBeforeSerialize() { /* Do Nothing */ }

		public void OnAfterDeserialize() {
			// NaN or infinite components become zero so a corrupt save cannot break the mesh
			// offset.
			originalPivot = CorrectCorruptVector3(originalPivot);
			adjustedPivot = CorrectCorruptVector3(adjustedPivot);
		}

		private Vector3 CorrectCorruptVector3(Vector3 vectorToCheck) {
			if (float.IsInfinity(vectorToCheck.x) || float.IsNaN(vectorToCheck.x))
				vectorToCheck.x = 0.0f;
			if (float.IsInfinity(vectorToCheck.y) || float.IsNaN(vectorToCheck.y))
				vectorToCheck.y = 0.0f;
			if (float.IsInfinity(vectorToCheck.z) || float.IsNaN(vectorToCheck.z))
				vectorToCheck.z = 0.0f;
			return vectorToCheck;
		}
		 
	}
}
