/*
 * Builds fallback trackables. One is an image marker backed by a hidden unit quad with a texture
 * loaded from Resources. The other is a surface trackable placed at a reference trackable's pose.
 * Both get a new Guid on every call, so two builds never share an identity.
 */
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class DefaultTrackableBuilder : IDefaultTrackableBuilder
    {
        public const string DEFAULT_TRACKABLE_RESOURCES_PATH = "ScopeMarker";

        public IScopeTrackable BuildDefaultTrackable()
        {
            string trackableName = DEFAULT_TRACKABLE_RESOURCES_PATH;

            // The name doubles as the Resources path for the texture, and the quad has to exist
            // before its transform is rotated.
            ScopeImageTrackable sit = InstantiateImageTrackableAsMesh(trackableName);
            sit.transform.rotation = AdjustRotationForDefaultThreeJSOrientation(sit.transform.rotation);

            sit.AssetPaths = new string[] { sit.DefaultWTCAssetPath };
            sit.Texture = LoadDefaultTrackableTexture();
            sit.Name = trackableName;
            sit.Id = Guid.NewGuid();
            sit.Height = 0.1f;

            return sit;
        }

        public IScopeTrackable BuildDefaultSurfaceTrackable(IScopeTrackable reference)
        {
            Quaternion orientation;
            Vector3 center;
            // With no reference, or one without a transform, the surface sits at the world origin
            // with the same 180 degree turn as the image marker. Otherwise it copies the
            // reference's world rotation and position.
            if (reference == null || reference.Transform == null)
            {
                orientation = AdjustRotationForDefaultThreeJSOrientation(Quaternion.identity);
                center = Vector3.zero;
            }
            else
            {
                orientation = reference.Transform.rotation;
                center = reference.Transform.position;
            }
            
            GameObject gameObject = new GameObject("DefaultSurfaceTrackable");
            ScopeSLAMTrackable sst = gameObject.AddComponent<ScopeSLAMTrackable>();
            sst.Name = gameObject.name;
            sst.Id = Guid.NewGuid();
            sst.Transform.rotation = orientation;
            sst.Transform.position = center;
            sst.Create2TrackerIndex = int.MaxValue;
            sst.PrimaryAlignmentTarget = false;
            sst.Mode = ScopeSDK.sdk.Modality;

            return sst;
        }

        protected Texture2D LoadDefaultTrackableTexture()
        {
            // Resources.Load returns null when no Texture2D exists at this path, and the trackable
            // then keeps a null texture.
            return Resources.Load<Texture2D>(DEFAULT_TRACKABLE_RESOURCES_PATH);
        }

        protected Quaternion AdjustRotationForDefaultThreeJSOrientation(Quaternion orientation)
        {
            // Multiplying on the right turns about the object's own up axis. Identity becomes a
            // 180 degree yaw, and applying the turn twice gives back the input.
            return orientation * Quaternion.AngleAxis(180, Vector3.up);
        }

        protected ScopeImageTrackable InstantiateImageTrackableAsMesh(string name)
        {
            GameObject gameObject = new GameObject(name);
            // The renderer is disabled, so the quad gives the trackable its shape without being
            // drawn.
            gameObject.AddComponent<MeshRenderer>().enabled = false;
            MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
            Mesh quad = new Mesh();
            // Builds a 1 by 1 square in the XZ plane centred on the origin. The triangles are
            // wound to face +Y, and the UVs stretch the texture once over the whole square.
            Vector3[] vertices = new Vector3[4]
            {
                new Vector3(-0.5f,0, -0.5f),    // Bot Left
                new Vector3(0.5f,0, -0.5f),     // Bot Right
                new Vector3(-0.5f, 0, 0.5f),    // Top Left
                new Vector3(0.5f, 0, 0.5f)      // Top Right
            };
            int[] tris = new int[6]
            {
                // lower left triangle
                0,2,1,
                // upper right triangle
                2,3,1
            };
            Vector2[] uv = new Vector2[4]
            {
                new Vector2(0,0),
                new Vector2(1,0),
                new Vector2(0,1),
                new Vector2(1,1)
            };

            quad.vertices = vertices;
            quad.triangles = tris;
            quad.uv = uv;

            meshFilter.mesh = quad;

            return gameObject.AddComponent<ScopeImageTrackable>();
        }
    }
}
