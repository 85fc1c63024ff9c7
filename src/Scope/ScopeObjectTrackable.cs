/*
 * Stores the settings of a model trackable: a display texture, an init-pose string, a parameter
 * string, an extended-tracking flag and tuning options. The properties wrap private serialized
 * fields, so Unity persists the values while the public API stays property-based.
 * FormerlySerializedAs keeps data saved under the earlier field names.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Serialization;

namespace Scope {
    public class ScopeObjectTrackable : AbstractScopeTrackable, ICreate1ModelTrackable {
        [Obfuscation(Exclude = true)]
        [SerializeField, HideInInspector]
        Texture _texture;

        /// <summary>
        /// Path.Combine yields "StreamingAssets" and the file name joined by the platform
        /// separator.
        /// </summary>
        public readonly string DefaultWTCAssetPath =  System.IO.Path.Combine("StreamingAssets", "ScopeMarkers.wtc");

        public Texture Texture {
            get => _texture;
            set {
                // Assigning the same texture returns early, so no material is built. Every real
                // change creates a new material and needs a MeshRenderer on this object.
                if (_texture == value) {
                    return;
                }

                _texture = value;
                var r = GetComponent<MeshRenderer>();

                r.sharedMaterial = new Material(Shader.Find("Scope/Unlit")) { color = Color.white };
                r.sharedMaterial.SetTexture("_MainTex", _texture);
            }
        }

        [Obfuscation(Exclude = true)]
        [SerializeField, HideInInspector] [FormerlySerializedAs("InitPose")]
        private string _initPose = "";

        public string InitPose {
            get => _initPose;
            set => _initPose = value;
        }


        [Obfuscation(Exclude = true)]
        [SerializeField, HideInInspector] [FormerlySerializedAs("VLParameters")]
        private string _vLParameters = "";

        public string VLParameters {
            get => _vLParameters;
            set => _vLParameters = value;
        }

        [Obfuscation(Exclude = true)]
        [SerializeField, HideInInspector] [FormerlySerializedAs("ExtendedTracking")]
        bool _extendedTracking = false;


        public bool ExtendedTracking {
            get => _extendedTracking;
            set => _extendedTracking = value;
        }


        /// <summary>
        /// Unity does not serialize auto-properties, so these options start at their defaults on
        /// every load.
        /// </summary>
        public ScopeModelTrackableAdvancedOptions AdvancedModelTrackingOptions { get; set; } = new ScopeModelTrackableAdvancedOptions();
    }



}
