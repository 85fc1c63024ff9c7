// Stand-in for the glTF schema library (GLTF.Math, GLTF.Schema): the glTF 2.0 document model the bundle loader reads.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GLTF.Math
{
	public struct Vector2 { public float X, Y; public Vector2(float x, float y) { X = x; Y = y; } }
	public struct Vector3 { public float X, Y, Z; public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; } }
	public struct Quaternion { public float X, Y, Z, W; public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; } }
	public struct Color { public float R, G, B, A; public Color(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; } }

	/// <summary>Column-major, as glTF stores it: M[column * 4 + row].</summary>
	public class Matrix4x4
	{
		public readonly float[] M = new float[16];
		public Matrix4x4(float[] m) { System.Array.Copy(m, M, 16); }
		public bool IsIdentity { get { for (int i = 0; i < 16; i++) if (M[i] != (i % 5 == 0 ? 1f : 0f)) return false; return true; } }
	}
}

namespace GLTF.Schema
{
	using GLTF.Math;

	/// <summary>One extension object; extensions this library does not know stay as <see cref="DefaultExtension"/>.</summary>
	public interface IExtension { }

	public class DefaultExtension : IExtension
	{
		/// <summary>The extension's name and JSON body.</summary>
		public JProperty ExtensionData { get; set; }
	}

	public class GLTFProperty
	{
		public Dictionary<string, IExtension> Extensions { get; set; }
		public JToken Extras { get; set; }
	}

	public class GLTFChildOfRootProperty : GLTFProperty
	{
		public string Name { get; set; }
	}

	/// <summary>An index into one of the root's arrays.</summary>
	public abstract class GLTFId
	{
		public int Id;
		public GLTFRoot Root;
	}

	public abstract class GLTFId<T> : GLTFId
	{
		public abstract T Value { get; }
	}

	public class NodeId : GLTFId<Node> { public override Node Value => Root.Nodes[Id]; }
	public class MeshId : GLTFId<GLTFMesh> { public override GLTFMesh Value => Root.Meshes[Id]; }
	public class CameraId : GLTFId<GLTFCamera> { public override GLTFCamera Value => Root.Cameras[Id]; }
	public class MaterialId : GLTFId<GLTFMaterial> { public override GLTFMaterial Value => Root.Materials[Id]; }
	public class TextureId : GLTFId<GLTFTexture> { public override GLTFTexture Value => Root.Textures[Id]; }
	public class ImageId : GLTFId<GLTFImage> { public override GLTFImage Value => Root.Images[Id]; }
	public class AccessorId : GLTFId<Accessor> { public override Accessor Value => Root.Accessors[Id]; }
	public class BufferViewId : GLTFId<BufferView> { public override BufferView Value => Root.BufferViews[Id]; }
	public class BufferId : GLTFId<GLTFBuffer> { public override GLTFBuffer Value => Root.Buffers[Id]; }
	public class GLTFSceneId : GLTFId<GLTFScene> { public override GLTFScene Value => Root.Scenes[Id]; }

	public partial class GLTFRoot : GLTFProperty
	{
		/// <summary>
		/// Unlike the library's root, this stub has no asset, samplers or skins. Node has no skin
		/// or weights, and MeshPrimitive has no morph targets. Newtonsoft skips JSON members it has
		/// no property for, so those parts of a file are dropped without error.
		/// </summary>
		public List<Accessor> Accessors { get; set; }
		public List<GLTFAnimation> Animations { get; set; }
		public List<GLTFBuffer> Buffers { get; set; }
		public List<BufferView> BufferViews { get; set; }
		public List<GLTFCamera> Cameras { get; set; }
		public List<GLTFImage> Images { get; set; }
		public List<GLTFMaterial> Materials { get; set; }
		public List<GLTFMesh> Meshes { get; set; }
		public List<Node> Nodes { get; set; }
		public GLTFSceneId Scene { get; set; }
		public List<GLTFScene> Scenes { get; set; }
		public List<GLTFTexture> Textures { get; set; }
	}

	public class GLTFScene : GLTFChildOfRootProperty
	{
		public List<NodeId> Nodes { get; set; }
	}

	public class Node : GLTFChildOfRootProperty
	{
		public CameraId Camera { get; set; }
		public List<NodeId> Children { get; set; }
		public MeshId Mesh { get; set; }
		public Matrix4x4 Matrix { get; set; }
		public Vector3 Translation { get; set; }
		public Quaternion Rotation { get; set; } = new Quaternion(0, 0, 0, 1);
		public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
		// Written by the authoring tool beside the standard node properties.
		public int Layer { get; set; }
		public string Tag { get; set; }
		public bool Active { get; set; } = true;
	}

	public enum DrawMode { Points = 0, Lines = 1, LineLoop = 2, LineStrip = 3, Triangles = 4, TriangleStrip = 5, TriangleFan = 6 }

	public class GLTFMesh : GLTFChildOfRootProperty
	{
		public List<MeshPrimitive> Primitives { get; set; }
	}

	public class MeshPrimitive : GLTFProperty
	{
		public Dictionary<string, AccessorId> Attributes { get; set; }
		public AccessorId Indices { get; set; }
		public MaterialId Material { get; set; }
		public DrawMode Mode { get; set; } = DrawMode.Triangles;
	}

	public enum GLTFComponentType { Byte = 5120, UnsignedByte = 5121, Short = 5122, UnsignedShort = 5123, UnsignedInt = 5125, Float = 5126 }
	public enum GLTFAccessorAttributeType { SCALAR, VEC2, VEC3, VEC4, MAT2, MAT3, MAT4 }

	public class Accessor : GLTFChildOfRootProperty
	{
		public BufferViewId BufferView { get; set; }
		public int ByteOffset { get; set; }
		public GLTFComponentType ComponentType { get; set; }
		public bool Normalized { get; set; }
		public int Count { get; set; }
		public GLTFAccessorAttributeType Type { get; set; }
	}

	public class BufferView : GLTFChildOfRootProperty
	{
		public BufferId Buffer { get; set; }
		public int ByteOffset { get; set; }
		public int ByteLength { get; set; }
		public int ByteStride { get; set; }
	}

	public class GLTFBuffer : GLTFChildOfRootProperty
	{
		public string Uri { get; set; }
	}

	public class GLTFImage : GLTFChildOfRootProperty
	{
		public string Uri { get; set; }
		public BufferViewId BufferView { get; set; }
	}

	public class GLTFTexture : GLTFChildOfRootProperty
	{
		public ImageId Source { get; set; }
	}

	public class TextureInfo : GLTFProperty
	{
		public TextureId Index { get; set; }
	}

	public class NormalTextureInfo : TextureInfo { public double Scale { get; set; } = 1; }
	public class OcclusionTextureInfo : TextureInfo { public double Strength { get; set; } = 1; }

	public enum AlphaMode { OPAQUE, MASK, BLEND }

	public class GLTFMaterial : GLTFChildOfRootProperty
	{
		public PbrMetallicRoughness PbrMetallicRoughness { get; set; }
		public NormalTextureInfo NormalTexture { get; set; }
		public OcclusionTextureInfo OcclusionTexture { get; set; }
		public TextureInfo EmissiveTexture { get; set; }
		public Color EmissiveFactor { get; set; } = new Color(0, 0, 0, 1);
		public AlphaMode AlphaMode { get; set; } = AlphaMode.OPAQUE;
		public double AlphaCutoff { get; set; } = 0.5;
		public bool DoubleSided { get; set; }
	}

	public class PbrMetallicRoughness : GLTFProperty
	{
		public Color BaseColorFactor { get; set; } = new Color(1, 1, 1, 1);
		public TextureInfo BaseColorTexture { get; set; }
		public double MetallicFactor { get; set; } = 1;
		public double RoughnessFactor { get; set; } = 1;
		public TextureInfo MetallicRoughnessTexture { get; set; }
	}

	public enum CameraType { perspective, orthographic }

	public class GLTFCamera : GLTFChildOfRootProperty
	{
		public CameraType Type { get; set; }
		public CameraOrthographic Orthographic { get; set; }
		public CameraPerspective Perspective { get; set; }
	}

	public class CameraOrthographic : GLTFProperty
	{
		public double YMag { get; set; }
		public double ZFar { get; set; }
		public double ZNear { get; set; }
	}

	public class CameraPerspective : GLTFProperty
	{
		public double AspectRatio { get; set; }
		public double YFov { get; set; }
		public double ZFar { get; set; } = double.PositiveInfinity;
		public double ZNear { get; set; }
	}

	public enum GLTFAnimationChannelPath { translation, rotation, scale, weights }
	public enum InterpolationType { LINEAR, STEP, CUBICSPLINE }

	public class GLTFAnimation : GLTFChildOfRootProperty
	{
		public List<AnimationChannel> Channels { get; set; }
		public List<AnimationSampler> Samplers { get; set; }
	}

	public class AnimationChannel : GLTFProperty
	{
		/// <summary>Index into the animation's samplers.</summary>
		public int Sampler { get; set; }
		public AnimationChannelTarget Target { get; set; }
	}

	public class AnimationChannelTarget : GLTFProperty
	{
		public NodeId Node { get; set; }
		public GLTFAnimationChannelPath Path { get; set; }
	}

	public class AnimationSampler : GLTFProperty
	{
		public AccessorId Input { get; set; }
		public InterpolationType Interpolation { get; set; } = InterpolationType.LINEAR;
		public AccessorId Output { get; set; }
	}
}
