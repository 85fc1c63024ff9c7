/*
 * Decides, per type, which data members get published, and holds the shared list of custom
 * serializers for Unity types. GetEffectiveSerializeAllAttribue resolves a type's publish-all
 * attribute by checking, in order, an attribute on the type or its bases, then a fixed set of
 * Unity value types, and otherwise yields nothing. Each result, null included, is cached per
 * context instance.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Scope.Publishing;

/**
 * This context allows us to run specific serializers for UnityEngine types that are
 * both 1.) not Serializable, and 2.) Do not follow standardized MonoBehaviour convention.
 * 
 * Such serializers should be registered here.
 */
namespace Scope.BundleLoader
{
    public class WorkLinkSerializationContext
    {
        /// <summary>
        /// Per-instance cache from type to its resolved attribute, where a null value records that
        /// the type has no publish-all rule.
        /// </summary>
        private readonly Dictionary<Type, WorkLinkPublishAllDataMembersAttribute> EffectiveSerializeAllAttribues;
        /// <summary>
        /// Unity value types that get public-field publishing without carrying the attribute
        /// themselves.
        /// </summary>
        private readonly HashSet<Type> AUTO_SERIALIZE_TYPES;

        /// <summary>
        /// Static, so every context instance shares these same serializer objects.
        /// </summary>
        protected readonly static List<ICustomTypeSerializer> CUSTOM_SERIALIZERS = new List<ICustomTypeSerializer>()
        {
            //For Serializing Unity Properties...
            new AnimationCurveSerializer(),
            new ParticleMinMaxCurveSerializer(),
            new RectSerializer(),
            new RectOffsetSerializer(),
            new FontSerializer(),

            //Custom Object Serializers...
            new GuidSerializer(),
            new ColorBlockSerializer(),
            new RenderTextureSerializer(),
            new Vector4Serializer()
        };

        public WorkLinkSerializationContext()
        {
            this.EffectiveSerializeAllAttribues = new Dictionary<Type, WorkLinkPublishAllDataMembersAttribute>();
            this.AUTO_SERIALIZE_TYPES = new HashSet<Type>() { 
                typeof(UnityEngine.Vector2), 
                typeof(UnityEngine.Vector3), 
                typeof(UnityEngine.Quaternion),
                typeof(UnityEngine.Color),
                typeof(UnityEngine.Matrix4x4),
            };
        }

        protected WorkLinkPublishAllDataMembersAttribute GetEffectiveSerializeAllAttribue(Type type)
        {
            if (this.EffectiveSerializeAllAttribues.TryGetValue(type, out var effectiveSerializeAllAttribute))
            {
                return effectiveSerializeAllAttribute;
            }
            else
            {
                var typeInfo = type.GetTypeInfo();
                // Passing true includes attributes inherited from base classes, so a derived type
                // picks up its base class's setting.
                var customAttributesArray = typeInfo.GetCustomAttributes(typeof(WorkLinkPublishAllDataMembersAttribute), true);
                // If several attributes are found, the first one returned is used.
                if (customAttributesArray.Count() > 0)
                {
                    effectiveSerializeAllAttribute = (WorkLinkPublishAllDataMembersAttribute)customAttributesArray.First();
                }
                //if unspecified, Automatically Serialized (AUTO_SERIALIZE_TYPES hold UnityEngine Types!)
                else if (this.AUTO_SERIALIZE_TYPES.Contains(type))
                {
                    // For example, Vector3 has no attribute, so it resolves here to its public
                    // fields x, y and z, and properties such as magnitude are left out.
                    effectiveSerializeAllAttribute = new WorkLinkPublishAllDataMembersAttribute()
                    {
                        FieldsAccessLevel = SerializationAccessLevel.PublicOnly,
                        PropertiesAccessLevel = SerializationAccessLevel.None
                    };
                }
                //otherwise Serialization Not-Specified
                else
                {
                    effectiveSerializeAllAttribute = null;
                }
                // Null results are cached too, so each type is reflected over at most once per
                // context.
                this.EffectiveSerializeAllAttribues.Add(type, effectiveSerializeAllAttribute);
                return effectiveSerializeAllAttribute;
            }
        }
    }
}
