// Stand-in for the glTF schema library's reading side (GLTF, GLTF.Extensions): .gltf JSON and .glb parsing, and its logger hook.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using GLTF.Extensions;
using GLTF.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace GLTF
{
	public interface IGLTFLogger
	{
		void Log(string value);
	}

	/// <summary>Messages of the glTF reader and importer go to every registered logger.</summary>
	public static class Logger
	{
		private static readonly List<IGLTFLogger> loggers = new List<IGLTFLogger>();

		public static void RegisterLogger(IGLTFLogger logger)
		{
			lock (loggers) loggers.Add(logger);
		}

		public static void Log(string value)
		{
			IGLTFLogger[] current;
			lock (loggers) current = loggers.ToArray();
			foreach (var logger in current) logger.Log(value);
		}
	}

	public static class GLTFParser
	{
		private const uint GLB_MAGIC = 0x46546C67; // "glTF"
		private const uint CHUNK_JSON = 0x4E4F534A, CHUNK_BIN = 0x004E4942;

		/// <summary>
		/// Reads the document at <paramref name="startPosition"/>: a binary .glb (its JSON chunk, keeping the BIN chunk as buffer 0)
		/// or plain .gltf JSON.
		/// </summary>
		public static void ParseJson(Stream stream, out GLTFRoot gltfRoot, long startPosition = 0)
		{
			if (TryReadGLB(stream, startPosition, out var json, out var bin))
			{
				gltfRoot = GLTFRoot.Deserialize(new StringReader(json));
				gltfRoot.BinaryChunk = bin;
			}
			else
			{
				stream.Position = startPosition;
				gltfRoot = GLTFRoot.Deserialize(new StreamReader(stream, Encoding.UTF8, true, 4096, true));
			}
		}

		/// <summary>False when the stream at the position does not start with the GLB header.</summary>
		public static bool TryReadGLB(Stream stream, long startPosition, out string json, out byte[] bin)
		{
			json = null;
			bin = null;
			stream.Position = startPosition;
			var reader = new BinaryReader(stream, Encoding.UTF8, true);
			if (stream.Length - startPosition < 12 || reader.ReadUInt32() != GLB_MAGIC) return false;
			var version = reader.ReadUInt32();
			if (version != 2) throw new NotSupportedException($"GLB version {version} is not supported");
			var end = startPosition + reader.ReadUInt32();
			while (stream.Position + 8 <= end)
			{
				var length = (int)reader.ReadUInt32();
				var type = reader.ReadUInt32();
				var data = reader.ReadBytes(length);
				if (data.Length != length) throw new EndOfStreamException("GLB chunk is truncated");
				if (type == CHUNK_JSON && json == null) json = Encoding.UTF8.GetString(data);
				else if (type == CHUNK_BIN && bin == null) bin = data;
			}
			if (json == null) throw new InvalidDataException("GLB has no JSON chunk");
			return true;
		}
	}
}

namespace GLTF.Schema
{
	public partial class GLTFRoot
	{
		/// <summary>The BIN chunk of a .glb: the data of the buffer without a uri.</summary>
		internal byte[] BinaryChunk;

		public static GLTFRoot Deserialize(TextReader textReader)
		{
			var root = new GLTFRoot();
			var serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				Context = new StreamingContext(StreamingContextStates.All, root),
				MaxDepth = null, // extras may nest deeper than the reader's default limit
				Converters = { new StringEnumConverter(), new GLTFIdConverter(), new ExtensionsConverter(), new MathConverter() },
			});
			using (var reader = new JsonTextReader(textReader) { CloseInput = false })
			{
				serializer.Populate(reader, root);
			}
			return root;
		}
	}
}

namespace GLTF.Extensions
{
	/// <summary>Reads an index as an id bound to the root being read.</summary>
	public class GLTFIdConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => typeof(GLTFId).IsAssignableFrom(objectType);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) return null;
			var id = (GLTFId)Activator.CreateInstance(objectType);
			id.Id = Convert.ToInt32(reader.Value);
			id.Root = (GLTFRoot)serializer.Context.Context;
			return id;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((GLTFId)value).Id);
	}

	/// <summary>Every extension is kept as its JSON body.</summary>
	public class ExtensionsConverter : JsonConverter<Dictionary<string, IExtension>>
	{
		public override Dictionary<string, IExtension> ReadJson(JsonReader reader, Type objectType, Dictionary<string, IExtension> existingValue,
			bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) return null;
			return JObject.Load(reader).Properties()
				.ToDictionary(p => p.Name, p => (IExtension)new DefaultExtension { ExtensionData = new JProperty(p.Name, p.Value) });
		}

		public override void WriteJson(JsonWriter writer, Dictionary<string, IExtension> value, JsonSerializer serializer) =>
			throw new NotSupportedException();
	}

	/// <summary>Vectors, quaternions, colours and matrices are JSON number arrays.</summary>
	public class MathConverter : JsonConverter
	{
		public override bool CanConvert(Type t) =>
			t == typeof(Math.Vector2) || t == typeof(Math.Vector3) || t == typeof(Math.Quaternion) || t == typeof(Math.Color) || t == typeof(Math.Matrix4x4);

		public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
		{
			var v = JArray.Load(reader).Select(x => (float)x).ToArray();
			if (t == typeof(Math.Vector2)) return new Math.Vector2(v[0], v[1]);
			if (t == typeof(Math.Vector3)) return new Math.Vector3(v[0], v[1], v[2]);
			if (t == typeof(Math.Quaternion)) return new Math.Quaternion(v[0], v[1], v[2], v[3]);
			if (t == typeof(Math.Color)) return new Math.Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
			return new Math.Matrix4x4(v);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
	}
}
