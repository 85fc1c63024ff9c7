using UnityEngine;
using UnityEngine.Serialization;

namespace Scope {
    /// <summary>
    /// ScopeImageTrackable is used to manage the tracking of 2D images in Scope.
    /// Currently only supports PNG, JPEG, and BMP file types for tracking images.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class ScopeImageTrackable : AbstractScopeTrackable, IScopeImageTrackable {
        [SerializeField, HideInInspector]
        private Texture _texture;

        public readonly string DefaultWTCAssetPath = "ScopeMarkers.wtc";

        /// <summary>
        /// Starts square, so Width equals Height until a texture is assigned.
        /// </summary>
        [SerializeField, HideInInspector] AspectRatio aspectRatio = new AspectRatio(1, 1);

        public Texture Texture {
            get => _texture;
            set {
                if (_texture == value) {
                    return;
                }

                _texture = value;
                var r = GetComponent<MeshRenderer>();

                r.sharedMaterial = new Material(Shader.Find("Scope/Unlit")) { color = Color.white };
                r.sharedMaterial.SetTexture("_MainTex", _texture);
                Resize();
            }
        }

        [SerializeField, HideInInspector] [FormerlySerializedAs("Height")]
        private float _height = 0.1f;

        public float Height {
            get => _height;
            set {
                _height = value;

                Resize();
            }
        }

        /// <summary>
        /// E.g. height 0.1 with a 2:1 texture gives width 0.2.
        /// </summary>
        public float Width => Height * aspectRatio.Ratio;

        [SerializeField, HideInInspector] [FormerlySerializedAs("ExtendedTracking")]
        private bool _extendedTracking = false;

        public bool ExtendedTracking {
            get => _extendedTracking;
            set => _extendedTracking = value;
        }

        /// <summary>
        /// Tracker index if set, otherwise base ID plus a hash of height and extended tracking.
        /// </summary>
        public override string PseudoUniqueID => Create2TrackerIndex?.ToString() ?? base.PseudoUniqueID + (Height, ExtendedTracking).GetHashCode();


        private void Resize() {
            if (Texture != null) {
                aspectRatio = new AspectRatio(Texture.width, Texture.height);
            }

            // Writes only on a real change, to avoid extra transform updates. Scale is x = Width,
            // y = Height, z = Height; e.g. Height 0.1 and ratio 2 give x 0.2.
            if (transform.localScale.x != Width || transform.localScale.z != Height) {
                transform.localScale = new Vector3(Width, Height, Height);
            }
        }

        public override string ToString() {
            return base.ToString() + $"\nHeight: {Height}, \nExtendedTracking: {ExtendedTracking}, \nAspectRatio: {aspectRatio}";
        }
    }
}
