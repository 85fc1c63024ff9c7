/*
 * Tests that build the player scene, load a generated bundle zip through the player's Play
 * coroutine and step the engine loop until that coroutine ends, then check the logged loading
 * steps, the objects built and the resulting flow. Unity log messages are collected through
 * Application.logMessageReceived, and LoadingSteps reduces them to step names. Play chains Then
 * and Frames so a test resumes only after the load has finished or failed. Each test writes into
 * its own temporary folder, which Dispose deletes after resetting the engine loop. The "Engine"
 * collection keeps these tests from running in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scope.BundleLoader;
using Scope.Core;
using UnityEngine;
using Xunit;

namespace Scope.Tests
{
    [Collection("Engine")]
    public class PlayerLoadTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own GUID-named temp
        /// folder and bundles from different tests never collide.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "w1-" + Guid.NewGuid())).FullName;
        /// <summary>
        /// Holds every message Unity logs while this instance lives, in order; LoadingSteps and the
        /// failure asserts read from it.
        /// </summary>
        readonly List<string> log = new List<string>();

        public PlayerLoadTests()
        {
            // Subscribing in the constructor captures messages from the scene build onwards,
            // including the licence check.
            Application.logMessageReceived += (message, stack, type) => log.Add(message);
        }

        public void Dispose()
        {
            // Runs after every test, so the next test starts from a reset engine loop.
            PlayerLoop.Reset();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Keeps only lines starting with "Loading (" and returns the text after the first ": "; a
        /// line such as "Loading (2/9): Reading metadata" yields "Reading metadata".
        /// </summary>
        IEnumerable<string> LoadingSteps => log.Where(m => m.StartsWith("Loading (")).Select(m => m.Substring(m.IndexOf(": ") + 2));

        /// <summary>
        /// The host example's scene, then what the start runs after the licence check, until it
        /// ends (first step started, or the load failed).
        /// </summary>
        ScenarioPlayer Play(string bundle, string version, string key = null)
        {
            // BuildScene makes the host scene; the coroutine below runs the bundle load directly,
            // so the licence check is not part of it.
            var player = PlayerProgram.BuildScene();
            bool done = false;
            // done flips only after the whole load coroutine has ended, whether the first step
            // started or LoadError was set.
            player.StartCoroutine(Then(player.Play(bundle, new Version(version), key), () => done = true));
            Frames(() => done);
            return player;
        }

        /// <summary>
        /// Yielding an IEnumerator inside a Unity coroutine runs it as a nested coroutine to
        /// completion, so done is called only after routine has fully ended.
        /// </summary>
        static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action done)
        {
            yield return routine;
            done();
        }

        /// <summary>
        /// Steps the engine loop until the condition holds or 10 s of wall time pass, then always
        /// three more frames; a timeout does not fail the test, so the following asserts report it.
        /// </summary>
        static void Frames(Func<bool> until)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!until() && clock.ElapsedMilliseconds < 10000)
                PlayerLoop.Step();
            for (int i = 0; i < 3; i++)
                PlayerLoop.Step();
        }

        [Fact]
        public void LoadsACreate2BundleAndStartsItsFirstStep()
        {
            var bundle = BundleFile.Create2(out _);
            // Node 0 (Bolt) receives a billboard and a 3D text; the assert below shows
            // #ProjectName is replaced by the project name "Test" while #ObjectName is left as
            // written.
            bundle.Gltf["nodes"][0]["extras"] = Newtonsoft.Json.Linq.JObject.Parse(@"{'billboard':{'lockX':true},
                'text3d':{'text':'#ProjectName: #ObjectName','color':'0xff0000','anchor':'upperLeft'}}");
            var player = Play(bundle.Zip(folder), "2.1.0");

            // The failure message carries the whole log, so a failed load shows where it stopped.
            Assert.True(player.LoadError == null, string.Join("\n", log));
            Assert.Equal(new[] { "Opening bundle file", "Unarchive glTF Bundle", "Unload unused assets", "Deserializing geometry from glTF", "Reading metadata" }, LoadingSteps.Take(5));
            // SkipWhile finds "Building Scope SDK" and checks that "Building Checklists" follows
            // it directly, without pinning the steps in between.
            Assert.Equal(new[] { "Building Scope SDK", "Building Checklists" }, LoadingSteps.SkipWhile(m => m != "Building Scope SDK").Take(2));
            Assert.Equal("Activating glTF Scene", LoadingSteps.Last());

            var baseNode = GameObject.Find("Base");
            Assert.Equal(new Vector3(-1, 2, 3), baseNode.transform.localPosition);
            Assert.Equal("Bolt", baseNode.transform.GetChild(0).name);
            Assert.NotNull(baseNode.GetComponent<MeshFilter>().sharedMesh);
            Assert.True(baseNode.activeInHierarchy);
            var bolt = GameObject.Find("Bolt");
            Assert.NotNull(bolt.GetComponent<Billboard>());
            Assert.Equal("Test: #ObjectName", bolt.GetComponentInChildren<TMPro.TextMeshPro>().text);

            var flow = ScopeSDK.sdk.scopeFlow;
            // The player's Sdk must be the same instance as the static ScopeSDK.sdk.
            Assert.Same(ScopeSDK.sdk, player.Sdk);
            Assert.Equal(new[] { "S1", "S2" }, flow.Sequences.Select(s => s.Name));
            Assert.Equal(new[] { "Step 1", "Step 2", "Step 3" }, flow.GetAllSteps().Select(s => s.Name));
            Assert.Equal("Step 1", flow.CurrentStep.Name);
        }

        /// <summary>
        /// Plain data a publisher writes: a text without a colour (white), a mesh with a primitive
        /// without a material beside two that show one video, a point light without a range
        /// (unlimited), an empty component list, a primitive without a material and a link to no
        /// sequence in Create 1.
        /// </summary>
        [Theory]
        [InlineData("text without colour")]
        [InlineData("video mesh")]
        [InlineData("light without range")]
        [InlineData("create1")]
        public void PlainBundleDataLoads(string kind)
        {
            // Only "create1" uses the Create 1 fixture; every other case edits a Create 2 bundle.
            var bundle = kind == "create1" ? BundleFile.Create1() : BundleFile.Create2(out _);
            var primitives = (Newtonsoft.Json.Linq.JArray)bundle.Gltf["meshes"][0]["primitives"];
            if (kind == "text without colour")
                bundle.Gltf["nodes"][0]["extras"] = Newtonsoft.Json.Linq.JObject.Parse("{'text3d':{'text':'Hi'}}");
            else if (kind == "video mesh")
            {
                ((Newtonsoft.Json.Linq.JArray)bundle.Gltf["materials"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{'name':'Screen','extras':{'type':'video','asset':'vid1'}}"));
                // Inserts a primitive with no material at index 0, reusing the first primitive's
                // attributes; the old primitive, now at index 1, gets material index 1 and is
                // copied to the end, so two primitives show the same video and the assert expects
                // one controller.
                primitives.Insert(0, new Newtonsoft.Json.Linq.JObject { ["attributes"] = primitives[0]["attributes"] });
                primitives[1]["material"] = 1;
                primitives.Add(primitives[1].DeepClone());
            }
            else if (kind == "light without range")
            {
                // Declares one point light without a range at the root and points node 0 at light
                // 0; the assert expects float.MaxValue.
                bundle.Gltf["extensions"] = Newtonsoft.Json.Linq.JObject.Parse("{'KHR_lights_punctual':{'lights':[{'type':'point'}]}}");
                bundle.Gltf["nodes"][0]["extensions"] = Newtonsoft.Json.Linq.JObject.Parse("{'KHR_lights_punctual':{'light':0}}");
            }
            else
            {
                // Adds a link from sequence 1 under an empty name to index -1, sets the Light
                // scene-component entry to null, and replaces the first primitive with one that
                // has only a POSITION attribute and no material.
                bundle.Gltf["extensions"]["TELROLIN_worklink"]["scopeFlow"]["sequences"][1]["sequenceLinks_byIndex"][""] = -1;
                bundle.Gltf["extensions"]["TELROLIN_worklink"]["sceneComponents"]["UnityEngine.Light"] = null;
                primitives[0].Remove();
                primitives.Add(new Newtonsoft.Json.Linq.JObject { ["attributes"] = new Newtonsoft.Json.Linq.JObject { ["POSITION"] = 0 } });
            }
            // The Create 1 fixture is zipped as .gltf and the Create 2 one as .glb.
            var path = bundle.Zip(folder, gltfName: kind == "create1" ? "scenario.gltf" : "scenario.glb");
            if (kind == "video mesh")
                using (var zip = new Ionic.Zip.ZipFile(path))
                {
                    // Adds a one-byte entry named vid1.mp4, matching the video material's asset
                    // name, to the saved zip.
                    zip.AddEntry("vid1.mp4", new byte[1]);
                    zip.Save();
                }

            var player = Play(path, kind == "create1" ? "1.6.5" : "2.1.0");

            Assert.True(player.LoadError == null, string.Join("\n", log));
            if (kind == "text without colour")
                Assert.Equal(Color.white, GameObject.Find("Bolt").GetComponentInChildren<TMPro.TextMeshPro>().color);
            if (kind == "video mesh")
                Assert.Single(GameObject.Find("Bolt").GetComponents<VideoPlaybackControllerSelectable>());
            if (kind == "light without range")
                Assert.Equal(float.MaxValue, GameObject.Find("Bolt").GetComponentInChildren<Light>().range);
        }

        [Fact]
        public void ARenderTextureMaterialTakesTheCameraAddedLast()
        {
            var applier = new TargetTextureApplier();
            var guid = Guid.NewGuid();
            var material = new Material(Shader.Find("Standard"));
            // Each call makes a camera tagged with the material's GUID and its own 4x4 render
            // texture, so both cameras target the same material.
            Camera Camera()
            {
                var camera = new GameObject().AddComponent<Camera>();
                camera.gameObject.AddComponent<Scope.Publishing.GuidComponent>().SetGuid(guid);
                camera.targetTexture = new RenderTexture(4, 4, 0);
                return camera;
            }

            // The material is registered before any camera, so the cameras added afterwards must
            // still reach it.
            applier.AddMaterial(new MaterialTargetTexture(material, "_MainTex", guid));
            applier.AddCamera(Camera());
            var later = Camera();
            applier.AddCamera(later);

            Assert.Same(later.targetTexture, material.GetTexture("_MainTex"));
        }

        [Fact]
        public void ABillboardKeepingItsOwnRotationStaysStill()
        {
            var bundle = BundleFile.Create2(out _);
            bundle.Gltf["nodes"][0]["extras"] = Newtonsoft.Json.Linq.JObject.Parse("{'billboard':{'overrideRotationAnimations':false}}");
            Play(bundle.Zip(folder), "2.1.0");
            var bolt = GameObject.Find("Bolt").transform;

            var rotation = bolt.rotation;
            // The condition is already true, so only the three trailing frames run.
            Frames(() => true);

            // Unity's Quaternion == is an approximate comparison, so tiny float drift does not
            // fail this.
            Assert.True(rotation == bolt.rotation, $"{rotation} became {bolt.rotation}");
        }

        [Fact]
        public void WithoutALicenceTheStartSaysSoAndLoadsNothing()
        {
            // Unlike Play, this lets the scene's own start run, which reaches the licence check
            // within one frame.
            PlayerProgram.BuildScene();
            PlayerLoop.Step();

            Assert.Contains(log, m => m.StartsWith("No valid licence"));
            Assert.Empty(LoadingSteps);
        }

        [Fact]
        public void AStepsSceneIsBuiltAndShownWhenTheStepIsRequested()
        {
            var player = Play(BundleFile.Create2(out _).Zip(folder), "2.1.0");
            // GameObject.Find returns only active objects, so Cover must not be shown before its
            // step is requested.
            Assert.Null(GameObject.Find("Cover"));

            // Requests the step with ID 3; Frames then waits until it is current.
            player.Sdk.JumpTo(NavigationSources.NavigationLink, 3, player.User.PermaLink);
            Frames(() => player.Sdk.scopeFlow.CurrentStep.ID == 3);

            Assert.True(GameObject.Find("Cover").activeInHierarchy);
            // Base is no longer findable, so it was destroyed or deactivated.
            Assert.Null(GameObject.Find("Base"));
        }

        /// <summary>
        /// The publish version, not the file, picks the loader: 0 raw glTF (no flow), 1 Create 1
        /// (Z mirrored), 2 and up Create 2 (X mirrored).
        /// </summary>
        [Theory]
        [InlineData("raw", "0.0.0", 1f, 2f, 3f, 0)]
        [InlineData("create1", "1.6.5", 1f, 2f, -3f, 3)]
        [InlineData("create2", "2.0.4", -1f, 2f, 3f, 3)]
        public void ThePublishVersionPicksTheLoader(string kind, string version, float x, float y, float z, int steps)
        {
            // The raw case uses an empty bundle with a single Base node written at (-1, 2, 3),
            // which the expected row shows arriving at (1, 2, 3).
            var bundle = kind == "create1" ? BundleFile.Create1() : kind == "create2" ? BundleFile.Create2(out _) : new BundleFile();
            if (kind == "raw")
                bundle.Scene(bundle.Node("Base", new[] { -1f, 2f, 3f }, true));

            var player = Play(bundle.Zip(folder, gltfName: kind == "create2" ? "scenario.glb" : "scenario.gltf"), version);

            Assert.True(player.LoadError == null, string.Join("\n", log));
            Assert.Equal(new Vector3(x, y, z), GameObject.Find("Base").transform.localPosition);
            // A load without a flow counts as 0 steps through ?. and ??.
            Assert.Equal(steps, ScopeSDK.sdk.scopeFlow?.GetAllSteps().Count() ?? 0);
        }

        [Fact]
        public void AnObsoleteTimelineStopsTheLoadWithTheProjectsError()
        {
            var bundle = BundleFile.Create2(out var steps);
            // A transformRotate fragment with a rotationAmount; the asserts show it ends the load
            // with BundleLoadException.
            var rotate = new Newtonsoft.Json.Linq.JObject { ["effectorType"] = "transformRotate", ["startTime"] = 0, ["endTime"] = 1, ["node"] = 0, ["rotationAmount"] = 90 };
            bundle.Extras["timelineData"]["timelines"][Guid.NewGuid().ToString()] = new Newtonsoft.Json.Linq.JObject { ["stepId"] = steps[0].ToString(), ["loopTime"] = 1, ["fragments"] = new Newtonsoft.Json.Linq.JArray(rotate) };

            var player = Play(bundle.Zip(folder), "2.1.0");

            Assert.IsType<BundleLoadException>(player.LoadError);
            Assert.StartsWith("The project version is no longer supported.", player.LoadError.Message);
            Assert.Equal("Deserializing Timeline Data", LoadingSteps.Last());
            // The failure is logged as "Loading failed at" plus the quoted step name and the
            // exception type.
            Assert.Contains(log, m => m.StartsWith("Loading failed at \"Deserializing Timeline Data\": BundleLoadException"));
        }

        [Theory]
        [InlineData("{\"scenario_name\":\"Pump\",\"scope_extension_version\":\"6\"}", 6, "Pump")]
        [InlineData("{\"scenario_name\":\"Pump\",\"scope_extension_version\":\"7.1.0\"}", 7, "Pump")]
        [InlineData("{\"scenario_name\":\"Pump\"}", 1, "Pump")]
        [InlineData("1.5.0\nOld pump", 1, "Old pump")]
        [InlineData("1.5.0", 1, "Outdated Scenario")]
        [InlineData("no version here", 0, null)]
        public void ReadsTheBundleMetadata(string meta, int extensionVersion, string name)
        {
            // Writes the test case's text as the metadata file in the folder; the rows show a
            // quoted "6" read as 6, "7.1.0" read as 7, a missing version read as 1, and text with
            // no version giving no data.
            File.WriteAllText(Path.Combine(folder, BundleMetaDataManager.FileName), meta);

            var data = BundleMetaDataManager.Read(new GetMetaDataFromRawFile(new FileSystem()), folder);

            // A null result means nothing could be read; it is compared as version 0 and no name.
            Assert.Equal(extensionVersion, data?.ExtensionDataVersion ?? 0);
            Assert.Equal(name, data?.ScenarioName);
        }

        /// <summary>
        /// A faulted step ends the load with the project's error; nothing after it runs.
        /// </summary>
        [Theory]
        [InlineData("locked", "s3cret", null)]
        [InlineData("locked", "wrong", typeof(BundleUnarchiveFailedException))]
        [InlineData("locked", null, typeof(BundleUnarchiveFailedException))]
        [InlineData("not a zip", null, typeof(BundleUnarchiveFailedException))]
        [InlineData("no glTF", null, typeof(InvalidDataException))]
        public void ABadBundleOrKeyStopsTheLoadAtUnarchiving(string kind, string key, Type error)
        {
            var bundle = BundleFile.Create2(out _);
            // Only the "locked" case gets a password; "no glTF" stores the scene under a .txt
            // name.
            var path = bundle.Zip(folder, password: kind == "locked" ? "s3cret" : null, gltfName: kind == "no glTF" ? "scenario.txt" : "scenario.glb");
            if (kind == "not a zip")
                File.WriteAllText(path, "not a zip");

            var player = Play(path, "2.1.0", key);

            Assert.Equal(error, player.LoadError?.GetType());
            if (error != null)
            {
                // A failure at unarchiving leaves it as the last logged step, and no SDK has been
                // created.
                Assert.Equal("Unarchive glTF Bundle", LoadingSteps.Last());
                Assert.Null(ScopeSDK.sdk);
            }
        }
    }
}
