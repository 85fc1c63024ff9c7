using System;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using Newtonsoft.Json.Linq;

namespace Scope.Tests
{
    /// <summary>
    /// Makes bundle files as a publisher writes them: a glTF document (nodes, one triangle mesh,
    /// materials with extras) with its root extras or extensions, zipped with scope.meta.
    /// </summary>
    public class BundleFile
    {
        public readonly JObject Gltf = JObject.Parse(@"{'asset':{'version':'2.0'},'scene':0,'scenes':[],'nodes':[],
            'meshes':[{'name':'Triangle','primitives':[{'attributes':{'POSITION':0},'material':0}]}],
            'materials':[{'name':'Grey','extras':{'type':'standard'}}],
            'buffers':[{'byteLength':36,'uri':'data:application/octet-stream;base64,AAAAAAAAAAAAAAAAAACAPwAAAAAAAAAAAAAAAAAAgD8AAAAA'}],
            'bufferViews':[{'buffer':0,'byteLength':36}],
            'accessors':[{'bufferView':0,'componentType':5126,'count':3,'type':'VEC3','min':[0,0,0],'max':[1,1,0]}]}");
        /// <summary>scope.meta; null leaves it out.</summary>
        public string Meta = "{'scenario_name':'Test','authoring_platform_version':'2.1.0','session_type':0,'scope_extension_version':'6','published_at':'2021-03-04T101530.12'}".Replace('\'', '"');

        public JObject Extras => (JObject)(Gltf["extras"] ??= new JObject());

        /// <summary>Adds a node (with the triangle mesh when mesh is set) and returns its index.</summary>
        public int Node(string name, float[] translation = null, bool mesh = false, JObject extras = null, params int[] children)
        {
            var node = new JObject { ["name"] = name };
            if (translation != null) node["translation"] = new JArray(translation);
            if (mesh) node["mesh"] = 0;
            if (extras != null) node["extras"] = extras;
            if (children.Length > 0) node["children"] = new JArray(children);
            ((JArray)Gltf["nodes"]).Add(node);
            return Gltf["nodes"].Count() - 1;
        }

        /// <summary>Adds a scene of the given root nodes and returns its index.</summary>
        public int Scene(params int[] nodes)
        {
            ((JArray)Gltf["scenes"]).Add(new JObject { ["nodes"] = new JArray(nodes) });
            return Gltf["scenes"].Count() - 1;
        }

        /// <summary>
        /// A Create 2 work instruction: sequences S1 (steps "Step 1", "Step 2") then S2 ("Step 3"),
        /// each aligned at its first step, each step its own scene; Step 1's scene holds node
        /// "Base" at (1, 2, 3) with child "Bolt".
        /// </summary>
        public static BundleFile Create2(out Guid[] steps)
        {
            var bundle = new BundleFile();
            Guid s1 = Guid.NewGuid(), s2 = Guid.NewGuid();
            steps = new[] { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            bundle.Scene(bundle.Node("Base", new[] { 1f, 2f, 3f }, true, null, bundle.Node("Bolt", mesh: true)));
            bundle.Scene(bundle.Node("Arm", mesh: true));
            bundle.Scene(bundle.Node("Cover", mesh: true));
            var sequences = new JObject {
                [s1.ToString()] = new JObject { ["name"] = "S1", ["next"] = s2.ToString(), ["trackersStep"] = steps[0].ToString() },
                [s2.ToString()] = new JObject { ["name"] = "S2", ["next"] = null, ["trackersStep"] = steps[2].ToString() } };
            var stepData = new JObject();
            for (int i = 0; i < 3; i++)
                stepData[steps[i].ToString()] = new JObject { ["name"] = $"Step {i + 1}", ["parent"] = (i < 2 ? s1 : s2).ToString(), ["sceneId"] = i };
            bundle.Extras["sequenceData"] = new JObject { ["sequences"] = sequences, ["steps"] = stepData, ["initialSequence"] = s1.ToString() };
            bundle.Extras["uiData"] = new JObject();
            bundle.Extras["timelineData"] = new JObject { ["timelines"] = new JObject() };
            bundle.Extras["trackersData"] = new JArray();
            return bundle;
        }

        /// <summary>
        /// A Create 1 work instruction (flow in the root extension): sequences S1 (steps 1, 2) and
        /// S2 (step 3); one scene with node "Base" at (1, 2, 3).
        /// </summary>
        public static BundleFile Create1()
        {
            var bundle = new BundleFile { Meta = null };
            bundle.Scene(bundle.Node("Base", new[] { 1f, 2f, 3f }, true));
            JObject Step(int id) => new JObject { ["id"] = id, ["_name"] = $"Step {id}", ["groups"] = new JArray(), ["properties"] = new JObject(), ["duration"] = 5 };
            JObject Sequence(int id, params int[] steps) => new JObject { ["id"] = id, ["_name"] = $"S{id}", ["sequenceLinks_byIndex"] = new JObject(), ["sequenceSteps"] = new JArray(steps.Select(Step)) };
            var flow = new JObject { ["meta"] = new JObject { ["AutoPlayInsets"] = false }, ["startStep_seqIndex"] = 0, ["startStep_stepIndex"] = 0, ["sequences"] = new JArray(Sequence(1, 1, 2), Sequence(2, 3)) };
            bundle.Gltf["extensionsUsed"] = new JArray("TELROLIN_worklink");
            bundle.Gltf["extensions"] = new JObject { ["TELROLIN_worklink"] = new JObject { ["rectTransforms"] = new JArray(), ["spriteSceneCache"] = new JObject(),
                ["scopeFlow"] = flow, ["sceneComponents"] = new JObject(), ["callouts"] = new JObject { ["views"] = new JArray() } } };
            return bundle;
        }

        /// <summary>Writes the glTF document alone: JSON for .gltf, a binary container for .glb.</summary>
        public string WriteGltf(string path)
        {
            var json = Encoding.UTF8.GetBytes(Gltf.ToString());
            if (!path.EndsWith(".glb"))
            {
                File.WriteAllBytes(path, json);
                return path;
            }
            var padded = json.Concat(Enumerable.Repeat((byte)' ', (4 - json.Length % 4) % 4)).ToArray();
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(0x46546C67u); writer.Write(2u); writer.Write((uint)(20 + padded.Length));
                writer.Write((uint)padded.Length); writer.Write(0x4E4F534Au); writer.Write(padded);
            }
            return path;
        }

        /// <summary>Zips the glTF document (named gltfName) and scope.meta into folder/name.</summary>
        public string Zip(string folder, string name = "bundle.zip", string gltfName = "scenario.glb", string password = null)
        {
            var work = Directory.CreateDirectory(Path.Combine(folder, Path.GetFileNameWithoutExtension(name))).FullName;
            var path = Path.Combine(folder, name);
            using (var zip = new ZipFile())
            {
                zip.Password = password;
                zip.AddFile(WriteGltf(Path.Combine(work, gltfName)), "");
                if (Meta != null) zip.AddEntry("scope.meta", Encoding.ASCII.GetBytes(Meta));
                zip.Save(path);
            }
            return path;
        }
    }
}
