using System;
using System.Linq;
using UnityEngine;

namespace Scope.Publishing
{
		[ExecuteInEditMode]
		[DisallowMultipleComponent]
		public class GuidComponent : MonoBehaviour
		{
				/// <summary>
				/// Stored as 16 bytes because Unity does not serialize System.Guid.
				/// </summary>
				[HideInInspector]
				[SerializeField]
				byte[] internalGuid;
				public Guid Guid => HasGuid ? new Guid(internalGuid) : Guid.Empty;
				bool HasGuid => internalGuid != null && internalGuid.Length == 16;
				public void SetGuid(Guid guid) {
						internalGuid = guid.ToByteArray();
				}
				public void SetNewGuid() {
						internalGuid = Guid.NewGuid().ToByteArray();
				}

				/// <summary>
				/// An existing component keeps its GUID. Only a newly added one, or one without a GUID,
				/// gets a fresh value.
				/// </summary>
				public static Guid GetOrCreateGuid(GameObject gameObject)
				{
						var myComponent = gameObject.GetComponent<GuidComponent>();
						if (myComponent == null)
						{
								myComponent = gameObject.AddComponent<GuidComponent>();
						}
						if (!myComponent.HasGuid)
						{
								myComponent.SetNewGuid();
						}
						return myComponent.Guid;
				}

				/// <summary>
				/// FindObjectsOfTypeAll also searches inactive objects. Components without a GUID are
				/// skipped, the first match wins, and null is returned when none matches.
				/// </summary>
				public static GameObject TryFind(Guid guid)
				{
						var component = Resources.FindObjectsOfTypeAll<GuidComponent>().Where(gc => gc.HasGuid && gc.Guid == guid).FirstOrDefault();
						return component?.gameObject;
				}
		}
}
