/*
 * Keeps the last used step and sequence IDs in one component that also runs in edit mode. Instance
 * finds an existing component or creates a hidden game object left out of builds. Awake removes
 * extra copies, and OnDestroy clears the cached instance.
 */
using UnityEngine;

namespace Scope
{
	[ExecuteInEditMode]
	public class ScopeProjectPreferences : MonoBehaviour
	{
		private const string GAMEOBJECT_NAME = "ScopeEditor.ProjectPreferences";
		private static ScopeProjectPreferences _instance;

		[SerializeField] private int _lastStepID;
		[SerializeField] private int _lastSequenceID;

		public static int LastStepID
		{
			get => Instance._lastStepID;
			set
			{
				// Reading LastStepID also creates the holder if needed; an unchanged value is not
				// written.
				if(value != LastStepID) Instance._lastStepID = value;
			}
		}
		public static int LastSequenceID
		{
			get => Instance._lastSequenceID;
			set
			{
				if(value != LastSequenceID) Instance._lastSequenceID = value;
			}
		}

		private static ScopeProjectPreferences Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<ScopeProjectPreferences>();
					if (_instance == null)
					{
						var go = new GameObject(GAMEOBJECT_NAME)
						{
							hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInBuild
						};
						_instance = go.AddComponent<ScopeProjectPreferences>();
					}
				}
				return _instance;
			}
		}

		private void Awake()
		{
			if(Instance != this)
			{
				DestroyImmediate(this);
			}
		}

		private void OnDestroy()
		{
			if(this == _instance)
			{
				_instance = null;
			}
		}
	}
}
