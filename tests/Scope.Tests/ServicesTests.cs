/*
 * Exercises application services and helpers with their collaborators replaced by Moq mocks, a
 * hand-driven tick source and a queue-based synchronization context, so every timeout, event and
 * continuation happens exactly when a test triggers it. Contact lookups advance through fake ticks
 * and raised mock events. Permission, capability, chaos, attachment and dashboard tests wire mocks
 * into the real service and assert what it exposes. Unity-dependent tests step the player loop by
 * hand or register resources directly. The Engine collection keeps xUnit from running these tests
 * in parallel with others in that collection, and disposal clears the shared state after each
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader;
using Scope.Chaos;
using Scope.Core;
using Scope.Core.ARPlatform;
using Scope.Core.Collections;
using Scope.Core.DocumentViewer;
using Scope.Core.Logging;
using Scope.Core.NetworkServices;
using Scope.RemoteAR;
using Scope.Utility;
using Scope.WebModels;
using TelroLin.Core;
using UnityEngine;
using Xunit;

namespace Scope.Tests
{
    /// <summary>The services and helpers, with their collaborators handed in.</summary>
    [Collection("Engine")]
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own uniquely named
        /// directory under the temp path, which Dispose later deletes recursively.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "h-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// Runs after every test. It resets the player loop so coroutines started by one test
        /// cannot keep running in the next. It removes any chaos.config written into
        /// persistentDataPath; File.Delete does nothing if the file is absent. It then deletes the
        /// per-test folder with all of its contents.
        /// </summary>
        public void Dispose()
        {
            PlayerLoop.Reset();
            File.Delete(Path.Combine(Application.persistentDataPath, "chaos.config"));
            Directory.Delete(folder, true);
        }

        /// <summary>A tick source the caller drives, one tick per simulated second.</summary>
        internal class Ticks : ITickProvider
        {
            /// <summary>
            /// Tick handlers in registration order. Late-tick handlers are neither stored nor ever
            /// run by Run.
            /// </summary>
            readonly List<Tick> handlers = new List<Tick>();
            public void RegisterForTick(Tick t) => handlers.Add(t);
            public void UnregisterTick(Tick t) => handlers.Remove(t);
            public void RegisterForLateTick(Tick t) { }
            public void UnregisterLateTick(Tick t) { }
            /// <summary>
            /// Each simulated second calls every registered handler once with a delta of 1, so
            /// Run(3) with two handlers makes six calls. Iterating a snapshot lets a handler
            /// unregister itself or another handler mid-tick without breaking the enumeration. The
            /// Contains check skips any handler that an earlier handler removed during the same
            /// tick.
            /// </summary>
            public void Run(int seconds)
            {
                for (int i = 0; i < seconds; i++)
                    foreach (var h in handlers.ToArray()) if (handlers.Contains(h)) h(1);
            }
        }

        /// <summary>
        /// Minimal contact whose Name is its permalink text.
        /// </summary>
        class Contact : IContact
        {
            ContactPresence presence;
            public Contact(string link, ContactPresence presence) { Permalink = new UserPermaLink(link); this.presence = presence; }
            public UserPermaLink Permalink { get; }
            public string Name => Permalink.ToString();
            public DateTime? LastCallTime { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;
            public ContactPresence Presence
            {
                get => presence;
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                // The first test's lookup completes only after this setter fires with Online.
                set { presence = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Presence))); }
            }
        }

        /// <summary>Runs posted continuations only when asked, as a main thread does on its next frame.</summary>
        class NextFrameContext : SynchronizationContext
        {
            /// <summary>
            /// Posts are queued rather than run, so an await that captured this context stays
            /// suspended until RunPosted is called. Send is not overridden and keeps the base
            /// synchronous behaviour.
            /// </summary>
            readonly Queue<Action> work = new Queue<Action>();
            public override void Post(SendOrPostCallback d, object state) => work.Enqueue(() => d(state));
            /// <summary>
            /// Keeps dequeuing until the queue is empty, so work that a running item posts in turn
            /// also runs in the same call.
            /// </summary>
            public void RunPosted() { while (work.Count > 0) work.Dequeue()(); }
        }

        /// <summary>
        /// IsRefreshing goes through a delegate, and Moq evaluates it on every read, so a test can
        /// flip the flag while the retriever is already waiting. ContactsLoaded and Contacts are
        /// fixed when the mock is built.
        /// </summary>
        static Mock<IContactsService> ContactsService(Func<bool> refreshing, bool loaded, params IContact[] contacts)
        {
            var service = new Mock<IContactsService>();
            service.Setup(c => c.IsRefreshing).Returns(refreshing);
            service.Setup(c => c.ContactsLoaded).Returns(loaded);
            service.Setup(c => c.Contacts).Returns(contacts);
            return service;
        }

        /// <summary>
        /// Raises OnContactPresence for one contact without changing that contact's Presence value.
        /// </summary>
        static void RaisePresence(Mock<IContactsService> service, IContact contact) =>
            service.Raise(c => c.OnContactPresence += null, new ContactEventArgs(contact));

        [Fact]
        public void FindsTheContactOnceItIsOnline()
        {
            var ticks = new Ticks();
            bool refreshing = true;
            var bob = new Contact("bob", ContactPresence.Offline);
            var service = ContactsService(() => refreshing, false, new Contact("ann", ContactPresence.Online), bob);

            // The lookup starts while the server still reports refreshing, so it cannot finish
            // immediately.
            var task = new AvailableContactRetriever(ticks, service.Object).GetContactWithPresence(new UserPermaLink("bob"));
            refreshing = false;
            // With the flag cleared, one tick lets the wait get past the refreshing stage.
            ticks.Run(1);
            // Contacts arrive, and then a presence event comes for the still-offline target. The
            // task must stay pending, because an offline presence alone does not satisfy the
            // lookup.
            service.Raise(c => c.OnContactsReceived += null, EventArgs.Empty);
            RaisePresence(service, bob);
            Assert.False(task.IsCompleted);

            // Only the property change to Online completes the task. Result waits for completion
            // and returns the same contact instance.
            bob.Presence = ContactPresence.Online;
            Assert.Same(bob, task.Result);
        }

        /// <summary>
        /// Each row names the stage that never progresses and the number of simulated seconds it
        /// takes to end. Refreshing, contact loading and presence arrival take 30 seconds, and a
        /// contact that stays offline takes 60. An absent contact fails with no ticks at all. A
        /// contact stuck in Background is expected to be returned after 60 seconds rather than
        /// cause a failure.
        /// </summary>
        [Theory]
        [InlineData("server keeps refreshing", 30, typeof(MasterServerTimeoutException))]
        [InlineData("contacts never arrive", 30, typeof(ContactTimeoutException))]
        [InlineData("not in the list", 0, typeof(ContactNotFoundException))]
        [InlineData("no presence arrives", 30, typeof(ContactTimeoutException))]
        [InlineData("stays offline", 60, typeof(ContactPresenceTimeoutException))]
        [InlineData("stays in background", 60, null)]
        public void EachWaitEndsInItsOwnError(string situation, int seconds, Type error)
        {
            var ticks = new Ticks();
            // Only the background row starts with Background presence; every other row starts
            // Offline.
            var bob = new Contact("bob", situation == "stays in background" ? ContactPresence.Background : ContactPresence.Offline);
            // Refreshing stays true only in the first row. Contacts count as loaded in every row
            // except the second. The list lacks the target only in the not-in-the-list row.
            var service = ContactsService(() => situation == "server keeps refreshing", situation != "contacts never arrive",
                situation == "not in the list" ? new Contact("ann", ContactPresence.Online) : bob);

            var task = new AvailableContactRetriever(ticks, service.Object).GetContactWithPresence(new UserPermaLink("bob"));
            // Both "stays" rows raise a presence event immediately, so the wait reaches the
            // presence stage without spending any ticks on earlier stages.
            if (situation.StartsWith("stays")) RaisePresence(service, bob);
            if (seconds > 0)
            {
                // Stopping one second short of the limit and asserting the task is still pending
                // pins the timeout exactly. With 30, twenty-nine ticks leave the task running and
                // the thirtieth ends it. With 0, the task must already have failed synchronously.
                ticks.Run(seconds - 1);
                Assert.False(task.IsCompleted);
                ticks.Run(1);
            }

            // A null error means success. Otherwise the task's AggregateException must wrap an
            // inner exception of exactly the given type, because IsType does not accept
            // subclasses.
            if (error == null) Assert.Same(bob, task.Result);
            else Assert.IsType(error, task.Exception.InnerException);
        }

        [Fact]
        public void ASecondEventBeforeTheWaiterResumesIsIgnored()
        {
            var ticks = new Ticks();
            bool refreshing = true;
            var bob = new Contact("bob", ContactPresence.Offline);
            var service = ContactsService(() => refreshing, false, bob);
            var main = new NextFrameContext();
            // The retriever is created while the queued context is current, so its awaits capture
            // that context. The previous context is restored immediately so that the test's own
            // code runs unaffected.
            var previous = SynchronizationContext.Current;
            Task<IContact> task;
            SynchronizationContext.SetSynchronizationContext(main);
            try { task = new AvailableContactRetriever(ticks, service.Object).GetContactWithPresence(bob.Permalink); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }

            // Ticks and events come from elsewhere; the waiter resumes only when the main context runs.
            refreshing = false;
            // The ticks run off the main context. Only RunPosted lets the waiter move on past the
            // refreshing stage.
            ticks.Run(2);
            main.RunPosted();
            // The event is raised twice before the waiter gets to resume. The test expects the
            // duplicate not to disturb the wait; the same applies to the two presence events
            // below.
            service.Raise(c => c.OnContactsReceived += null, EventArgs.Empty);
            service.Raise(c => c.OnContactsReceived += null, EventArgs.Empty);
            main.RunPosted();
            RaisePresence(service, bob);
            RaisePresence(service, bob);
            main.RunPosted();
            // Setting Online and then draining the posted work is what lets the lookup finish.
            // Result would otherwise wait on a continuation that nothing runs.
            bob.Presence = ContactPresence.Online;
            main.RunPosted();

            Assert.Same(bob, task.Result);
        }

        /// <summary>
        /// Descriptions differ only by id and name, which is enough for the retriever to match on
        /// id and for the test to tell the sources apart.
        /// </summary>
        static Scenario Described(int id, string name) => new Scenario { Id = id, Name = name };

        [Fact]
        public async Task FindsAScenarioOnlineLocallyOrAsABundle()
        {
            var provider = new Mock<IWorkLinkScenarioProvider>();
            // Id 1 exists both online and locally, id 2 only locally, and id 3 only as a glTF
            // bundle.
            provider.Setup(p => p.GetOnlineScenarios(false)).ReturnsAsync(new List<IScenarioDescription> { Described(1, "online pump") });
            provider.Setup(p => p.GetLocalScenarios()).ReturnsAsync(new List<IScenarioDescription> { Described(1, "local pump"), Described(2, "valve") });
            provider.Setup(p => p.GetLocalGLTFBundles()).ReturnsAsync(new List<IScenarioDescription> { Described(3, "bundle") });
            var retriever = new ScenarioRetriever(provider.Object);

            var (pump, pumpType) = await retriever.GetScenario(1);
            var (valve, valveType) = await retriever.GetScenario(2);
            var (_, bundleType) = await retriever.GetScenario(3);

            // For id 1 the online copy is expected, shown by its name, so the online source takes
            // precedence over the local one.
            Assert.Equal(("online pump", ScenarioLoadType.Online), (pump.Name, pumpType));
            Assert.Equal(("valve", ScenarioLoadType.Local), (valve.Name, valveType));
            Assert.Equal(ScenarioLoadType.LocalglTFOnly, bundleType);
            // The scenario found only locally is expected to have UpdateDetails called on it with
            // a default second argument.
            provider.Verify(p => p.UpdateDetails(valve, default));
            // An id that appears in none of the three lists is expected to throw
            // ScenarioNotFoundException.
            await Assert.ThrowsAsync<ScenarioNotFoundException>(() => retriever.GetScenario(9));
        }

        /// <summary>
        /// Builds a license file from an empty byte array and then loads a single license entry
        /// through ReadData as compact JSON text. The expiry is thirty days after the current time,
        /// so it lies in the future whenever the test runs. Only the company and license type vary
        /// between calls.
        /// </summary>
        static LicenseFile Licence(string company, string type)
        {
            var licence = new LicenseFile(new byte[0]);
            licence.ReadData(new JObject
            {
                ["licenses"] = new JArray(new JObject
                {
                    ["uuid"] = "k1", ["company"] = company, ["user_id"] = 1, ["product"] = "p",
                    ["expires_at"] = DateTime.UtcNow.AddDays(30), ["license_type"] = type,
                }),
            }.ToString(Formatting.None));
            return licence;
        }

        /// <summary>
        /// Company mock whose only configured member is Permalink.
        /// </summary>
        static ICompany Company(string permalink) => Mock.Of<ICompany>(c => c.Permalink == permalink);

        /// <summary>
        /// Registers a default config under the resource name the service loads, turning
        /// WorkLinkAllowed off only when asked. Registration must happen before construction,
        /// because the constructor throws when no config is registered.
        /// </summary>
        static FeatureToggleService FeatureToggle(bool workLinkAllowed)
        {
            var config = ScriptableObject.CreateInstance<FeatureToggleConfig>();
            if (!workLinkAllowed) config.WorkLinkAllowed = false;
            Resources.Register("FeatureToggleConfig", config);
            return new FeatureToggleService();
        }

        /// <summary>
        /// Builds both permission providers over the same authentication and company mocks. The
        /// company, connection and peer-support mocks are public so that tests can raise their
        /// events.
        /// </summary>
        class Permissions
        {
            public readonly Mock<ICompanyService> Companies = new Mock<ICompanyService>();
            public readonly Mock<IConnectionEventer> Connection = new Mock<IConnectionEventer>();
            public readonly Mock<IConnectionWorkLinkSupport> Peer = new Mock<IConnectionWorkLinkSupport>();
            public readonly WorkLinkPermissionsProvider WorkLink;
            public readonly RemoteARPermissionsProvider RemoteAR;

            /// <summary>
            /// Every argument except the license type defaults to the permissive case: toggle on,
            /// platform supported, not serverless and not a demo user.
            /// </summary>
            public Permissions(string licenceType, bool toggle = true, bool platform = true, bool serverless = false, bool demo = false)
            {
                // The license names the same company permalink that the current-company mock
                // returns, so company-scoped checks pass until a test switches the company.
                var auth = Mock.Of<IAuthenticationService>(a => a.LicenseData == Licence("acme", licenceType));
                Companies.Setup(c => c.GetCurrentCompany()).Returns(Company("acme"));
                WorkLink = new WorkLinkPermissionsProvider(Mock.Of<IApplicationModeConfigurationProvider>(m => m.IsInServerlessMode == serverless),
                    FeatureToggle(toggle), auth, Companies.Object, Connection.Object, Peer.Object, Mock.Of<IUser>(u => u.IsDemoUser == demo), platform);
                RemoteAR = new RemoteARPermissionsProvider(auth, Companies.Object);
            }
        }

        [Fact]
        public void PermitsWithALicenceKeyOfItsTypeForTheCompanyAndPeer()
        {
            var p = new Permissions("wl_author");
            int updates = 0;
            p.WorkLink.PermissionsUpdated += (s, e) => updates++;
            // A work-link author license passes both work-link checks, while the remote AR
            // provider refuses this license type.
            Assert.True(p.WorkLink.IsUserPermitted && p.WorkLink.IsUserInCurrentCompanyPermitted);
            Assert.False(p.RemoteAR.IsUserPermitted);

            // On an outgoing connection, the provider is expected to tell the peer it supports
            // work link and to withhold permission until the peer answers.
            p.Connection.Raise(c => c.OnConnected += null, CallDirection.Outgoing);
            p.Peer.Verify(s => s.SendSupportsWorkLinkEvent(true));
            Assert.False(p.WorkLink.IsUserPermitted);
            // The peer reporting its own support restores permission.
            p.Peer.Raise(s => s.OnConnectionWorkLinkSupport += null, new ConnectionWorkLinkSupportEventArgs { ClientSupportsWorkLink = true });
            Assert.True(p.WorkLink.IsUserPermitted);
            p.Connection.Raise(c => c.OnDisconnected += null, CallSessionChange.Cancelled);

            // After the current company changes and the update event is raised, the user-level
            // permission remains, but the current-company permission is lost because the license
            // names a different company.
            p.Companies.Setup(c => c.GetCurrentCompany()).Returns(Company("other"));
            p.Companies.Raise(c => c.OnSelectedCompanyUpdated += null, EventArgs.Empty);
            Assert.True(p.WorkLink.IsUserPermitted);
            Assert.False(p.WorkLink.IsUserInCurrentCompanyPermitted);
            // The test expects exactly four PermissionsUpdated raises, across the connect, the
            // peer answer, the disconnect and the company change.
            Assert.Equal(4, updates);
        }

        /// <summary>
        /// After the license type, the columns are: feature toggle, platform support, serverless
        /// mode and demo user. Then come the expected work-link permission, local-scenario access,
        /// online-scenario access and remote AR permission in the current company. For example, the
        /// serverless author row allows local but not online scenarios, and the demo author row
        /// allows the reverse.
        /// </summary>
        [Theory]
        [InlineData("rar_public", true, true, false, false, true, true, true, false)]
        [InlineData("rar_expert", true, true, false, false, false, false, false, true)]
        [InlineData("wl_analyst", true, true, false, false, false, false, false, false)]
        [InlineData("wl_author", false, true, false, false, false, false, false, false)]
        [InlineData("wl_author", true, false, false, false, false, false, false, false)]
        [InlineData("wl_author", true, true, true, false, true, true, false, false)]
        [InlineData("wl_author", true, true, false, true, true, false, true, false)]
        public void LicenceTypeToggleAndPlatformDecide(string type, bool toggle, bool platform, bool serverless, bool demo,
            bool workLink, bool local, bool online, bool remoteAR)
        {
            var p = new Permissions(type, toggle, platform, serverless, demo);
            Assert.Equal((workLink, local, online, remoteAR),
                (p.WorkLink.IsUserPermitted, p.WorkLink.CanViewLocalScenarios, p.WorkLink.CanViewOnlineScenarios, p.RemoteAR.IsUserInCurrentCompanyPermitted));
        }

        [Fact]
        public void RecalculatesAndPublishesCapabilitiesForACallSession()
        {
            // The device reports camera-swap support, and only the swap calculation reads that
            // value.
            var device = Mock.Of<IDeviceCapabilitiesProvider>(p => p.Get.SupportsCameraSwap == true);
            // Returns false for a null call session and for a contact platform of NONE.
            IsSupportedCalculation inCall = (platform, caps, call) => call != null && call.ContactARPlatform != PlatformType.NONE;
            IsSupportedCalculation never = (platform, caps, call) => false;
            IsSupportedCalculation arCore = (platform, caps, call) => platform == PlatformType.ARCORE;
            IsSupportedCalculation swap = (platform, caps, call) => caps.SupportsCameraSwap;
            // Six calculations in constructor order: two that depend on the call, two that always
            // fail, one for ARCore only, and one for camera swap. The expected Capabilities values
            // in the assertions line up with this order.
            var provider = new UpdateableCapabilitiesProvider(PlatformType.ARCORE, device, inCall, inCall, never, never, arCore, swap);
            var published = new List<ServiceProviderEventArgs<Capabilities>>();
            provider.OnServiceChanged += (s, e) => published.Add(e);
            // In this snapshot the call-dependent entries are false, because no call session has
            // been applied yet.
            var before = provider.CurrentService;

            // MOCK is not NONE, so both call-dependent capabilities should turn true while the
            // others stay as they were.
            provider.RecalculateCapabilitiesForCallSession(Mock.Of<ICallSession>(c => c.ContactARPlatform == PlatformType.MOCK));

            Assert.Equal(new Capabilities(false, false, false, false, true, true), before);
            Assert.Equal(new Capabilities(true, true, false, false, true, true), provider.CurrentService);
            // Exactly one change event is expected, and it carries the new and old capability
            // values.
            Assert.Equal((provider.CurrentService, before), (published.Single().NewService, published.Single().OldService));
        }
        /// <summary>
        /// Runs an iterator to completion and recurses into every nested IEnumerator it yields, the
        /// way a coroutine runner waits on an inner routine. Other yielded values, including null,
        /// are simply skipped.
        /// </summary>
        static void Drain(IEnumerator routine)
        {
            while (routine.MoveNext()) if (routine.Current is IEnumerator inner) Drain(inner);
        }

        [Fact]
        public async Task ChaosConfigMakesTheChosenLoadingStepsFail()
        {
            // Three rules keyed by a regex on the step description. The reading step fails before
            // its action runs, and the building step fails after its action. The activating step
            // fails on load after waiting out one scenario load and then on every second load.
            // Counting from the first OnBeforeLoad, loads 2 and 4 fail, which the loop below
            // numbers as 1 and 3.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "chaos.config"), @"{""Configs"":[
                {""Mode"":""BeforeStepAction"",""StepDescriptionRegex"":""Reading""},
                {""Mode"":""AfterStepAction"",""StepDescriptionRegex"":""Building""},
                {""Mode"":""OnStepLoaded"",""StepDescriptionRegex"":""Activating"",""WaitNScenarioLoads"":1,""ThenEveryNScenarioLoads"":2}]}");
            var loader = new Mock<IScenarioLoader>();
            var monkey = new ScenarioLoadChaosMonkey(loader.Object);
            var ran = new List<string>();
            // Records that it ran. The final assertion shows that neither step using it ever
            // executes it.
            IEnumerator Read(ILoadProgress p) { ran.Add("read"); yield return null; }
            var reading = new LoadStep("Reading metadata", 1, Read);
            var building = new AwaitableLoadStep("Building Checklists", 1, p => { ran.Add("build"); return Task.CompletedTask; });
            var activating = new LoadStep("Activating glTF Scene", 1, Read);
            // Simulates the loader announcing a step: OnStepLoading and then OnStepLoaded, both
            // with the loader as sender.
            void Load(ILoadStep step) { loader.Raise(l => l.OnStepLoading += null, loader.Object, step); loader.Raise(l => l.OnStepLoaded += null, loader.Object, step); }

            // Enable is awaited before any loader event is raised, so the rules are in place when
            // steps start.
            await monkey.Enable();
            loader.Raise(l => l.OnBeforeLoad += null, EventArgs.Empty);
            Load(reading);
            // Draining the reading step does not throw. The chaos failure is recorded on the
            // step's Exception, and the step's action never runs.
            Drain(reading.Execute());
            Load(building);
            // The building step's action runs and adds "build", and the failure that follows is
            // again stored on Exception instead of propagating out of the await.
            await building.ExecuteAsync();
            // The activating step loads without error here, because this is the first scenario
            // load, which the rule waits out.
            Load(activating);
            var failedLoads = new List<int>();
            for (int load = 1; load <= 4; load++)
            {
                loader.Raise(l => l.OnBeforeLoad += null, EventArgs.Empty);
                // Chaos failures surface as exceptions whose message starts with CHAOSMONKEY,
                // thrown out of the raised event. The filter lets any other exception fail the
                // test.
                try { Load(activating); } catch (Exception e) when (e.Message.StartsWith("CHAOSMONKEY")) { failedLoads.Add(load); }
            }
            monkey.Disable();
            // After Disable, raising the step events must no longer throw.
            Load(activating);

            Assert.Contains("before step action for step 'Reading metadata'", reading.Exception.Message);
            Assert.Contains("after step action for step 'Building Checklists'", building.Exception.Message);
            Assert.Equal(new[] { "build" }, ran);
            Assert.Equal(new[] { 1, 3 }, failedLoads);
        }

        /// <summary>
        /// With no config file, or a file that is not valid JSON, Enable falls back to defaults.
        /// Under those defaults, the first step of a load fails when it is loaded.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("not json")]
        public async Task WithoutAReadableConfigTheDefaultsApply(string config)
        {
            if (config != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "chaos.config"), config);
            var loader = new Mock<IScenarioLoader>();
            await new ScenarioLoadChaosMonkey(loader.Object).Enable();
            loader.Raise(l => l.OnBeforeLoad += null, EventArgs.Empty);
            // The step's action returns null but is never executed; only its load events matter
            // here.
            var step = new LoadStep("Preparing cameras for load", 1, p => null);

            // OnStepLoading on its own is expected not to throw; the failure comes from
            // OnStepLoaded.
            loader.Raise(l => l.OnStepLoading += null, loader.Object, step);
            var e = Assert.ThrowsAny<Exception>(() => loader.Raise(l => l.OnStepLoaded += null, loader.Object, step));
            Assert.Contains("Test before first step", e.Message);
        }

        /// <summary>
        /// The attachment's name is the file name, and both of its path arguments are the full
        /// relative path. The size defaults to 1000.
        /// </summary>
        static ScenarioAttachment Attachment(string path, int step, long size = 1000) =>
            new ScenarioAttachment(Path.GetFileName(path), path, path, step, size);

        [Fact]
        public async Task ListsAStepsAttachmentsGivesThumbnailsAndLaunchesOne()
        {
            int currentStep = 1;
            var sdk = new Mock<IScopeSDK>();
            // The step id is read through a delegate, so StepDone can move the current step before
            // each event.
            sdk.Setup(s => s.scopeFlow.CurrentStep.ID).Returns(() => currentStep);
            var manager = new Mock<IScopeSDKManager>();
            var photoTexture = new Texture2D(2, 2);
            var loader = new Mock<ITextureLoader>();
            // The texture loader answers only for the asset id whose text is "photo". The other
            // thumbnails are expected to come from the thumbnail map.
            loader.Setup(l => l.LoadTextureAsync(It.Is<AssetId>(id => id.ToString() == "photo"), true)).ReturnsAsync(photoTexture);
            var pdfIcon = new Texture2D(1, 1);
            var warning = Mock.Of<ILeavingAppWarningProvider>(w => w.ShowWarning() == Task.FromResult(LeavingAppWarningResult.ViewDocument));
            var viewer = new Mock<IFileViewer>();
            viewer.Setup(v => v.ViewDocument("att/manual.pdf")).ReturnsAsync(true);
            // The single launch strategy asks the warning provider first and opens the document
            // through the viewer only when the user chooses to view it.
            var service = new ScenarioAttachmentsService(manager.Object, loader.Object, new[] { new ExternalAppLaunchAttachmentStrategy(warning, viewer.Object) })
            {
                ThumbnailMap = Mock.Of<IThumbnailImageMap>(m => m.GetImageFor(It.IsAny<string>()) == pdfIcon),
            };
            var lists = new List<string>();
            service.OnAvailableAttachmentsChanged += (s, e) => lists.Add(string.Join(",", e.Attachments.Select(a => a.Filename)));
            ScenarioAttachment launched = null;
            service.OnScenarioAttachmentLaunched += (s, e) => launched = e.Attachment;
            var photo = Attachment("att/photo.png", 1);
            var manual = Attachment("att/manual.pdf", 1);
            var big = Attachment("att/big.jpg", 2, 3000000);

            await service.AddAttachmentsAsync(photo, manual, big);
            manager.Raise(m => m.OnScopeSDKActivated += null, new ScopeSDKActivationEventArgs(default, 1, sdk.Object));
            // Moves the current step and then raises PostStepProcessing for it, as the SDK does
            // when a step finishes.
            void StepDone(int step) { currentStep = step; sdk.Raise(s => s.PostStepProcessing += null, new PostStepProcessingEventArgs(step, default, null)); }
            StepDone(1);
            StepDone(2);
            StepDone(3);
            StepDone(4);
            await service.LaunchAttachmentAsync(manual);

            // Across the adding of attachments, the SDK activation and four step changes, exactly
            // three lists are expected: both step-1 files, then the step-2 file, then an empty
            // list. big.jpg still gets the map's icon, not a loaded texture.
            Assert.Equal(new[] { "photo.png,manual.pdf", "big.jpg", "" }, lists);
            Assert.Same(photoTexture, await service.GetThumbnailAsync(photo));
            Assert.Same(pdfIcon, await service.GetThumbnailAsync(manual));
            Assert.Same(pdfIcon, await service.GetThumbnailAsync(big));
            Assert.Same(manual, launched);
        }

        [Fact]
        public async Task ADeclinedWarningOpensNothing()
        {
            var viewer = new Mock<IFileViewer>();
            // The user cancels the warning, so neither the launched event nor any viewer call is
            // expected.
            var warning = Mock.Of<ILeavingAppWarningProvider>(w => w.ShowWarning() == Task.FromResult(LeavingAppWarningResult.Cancel));
            var service = new ScenarioAttachmentsService(Mock.Of<IScopeSDKManager>(), Mock.Of<ITextureLoader>(),
                new[] { new ExternalAppLaunchAttachmentStrategy(warning, viewer.Object) });
            bool launched = false;
            service.OnScenarioAttachmentLaunched += (s, e) => launched = true;

            await service.LaunchAttachmentAsync(Attachment("att/manual.pdf", 1));

            Assert.False(launched);
            viewer.Verify(v => v.ViewDocument(It.IsAny<string>()), Times.Never);
        }

        [Fact]
        public void DashboardDescribesUserServersScenarioAndCall()
        {
            // Moq builds the nested CurrentCompany mock from the recursive expression, so no
            // separate company mock is needed.
            var user = Mock.Of<IUser>(u => u.Username == "ann" && u.ID == 7 && u.PermaLink == new UserPermaLink("ann-7") && u.CurrentCompany.Name == "Acme");
            var loader = new Mock<IScenarioLoader>();
            loader.Setup(l => l.LastLoadedScenario).Returns(new Scenario { Id = 3, Version = 2, Name = "Pump" });
            var sdkManager = Mock.Of<IScopeSDKManager>(m => m.StepProvider.CurrentStep.ID == 12 && m.StepProvider.CurrentStep.FullStepName == "1.2 Open");
            var turn = Mock.Of<ITurnServiceResolver>(t => t.CurrentInstance.IPEndPoint == new IPEndPoint(IPAddress.Loopback, 3478)
                && t.CurrentInstance.Error.Description == "ok");
            var call = new Mock<ICallStateService>();
            call.Setup(c => c.CurrentCallSession).Returns(Mock.Of<ICallSession>(s => s.ContactPermalink == new UserPermaLink("bob-9")
                && s.Direction == CallDirection.Incoming && s.Change == CallSessionChange.Connected));
            var dashboard = new LoggingDashboard(Mock.Of<IUserProvider>(p => p.User == user), loader.Object,
                Mock.Of<IUserServerConfiguration>(c => c.CMSDomain == "cms.test"), call.Object,
                Mock.Of<IMasterServer>(m => m.State == MasterServerStates.CONNECTED), turn, Mock.Of<IZeusServiceResolver>(), sdkManager);

            // Before any scenario load or call, the dashboard holds exactly these eight user,
            // server and TURN entries. The TURN endpoint is expected to be written as address and
            // port.
            var idle = dashboard.Dashboard;
            loader.Raise(l => l.OnLoad += null, new ScenarioLoadedEventArgs(ScenarioLoadType.Online));
            // The call service reports being in a call only from this point, after the loader has
            // announced a load.
            call.Setup(c => c.IsInCall).Returns(true);
            var busy = dashboard.Dashboard;
            // After the unload event, the scenario keys must be gone from the next snapshot.
            loader.Raise(l => l.OnUnload += null, new UnloadScenarioEventArgs(null, default));

            Assert.Equal(new Dictionary<string, string>
            {
                ["User"] = "ann", ["UserId"] = "7", ["Permalink"] = "ann-7", ["Company"] = "Acme", ["CMS"] = "cms.test",
                ["MasterServerState"] = "CONNECTED", ["TurnServer"] = "127.0.0.1:3478", ["TurnServerState"] = "ok",
            }, idle);
            Assert.Equal(("Pump", "3.0", "1.2 Open", "12"), (busy["Scenario"], busy["Scenario_UniqueId"], busy["Scenario_FullStepName"], busy["Scenario_StepId"]));
            Assert.Equal(("Connected", "bob-9", "Incoming"), (busy["CallState"], busy["OnCallWith"], busy["CallDirection"]));
            Assert.False(dashboard.Dashboard.ContainsKey("Scenario"));
        }

        [Fact]
        public void FeatureToggleReadsTheShippedConfigAsset()
        {
            // Without a registered FeatureToggleConfig, the constructor throws a plain Exception
            // with exactly this message.
            Assert.Equal("Could not find feature toggle config!", Assert.Throws<Exception>(() => new FeatureToggleService()).Message);
            Resources.Register("FeatureToggleConfig", ScriptableObject.CreateInstance<FeatureToggleConfig>());
            // A freshly created config allows work link by default.
            Assert.True(new FeatureToggleService().WorkLinkAllowed);
        }
        [Fact]
        public void PriorityQueueServesByPriorityThenArrival()
        {
            var queue = new UpdateablePriorityQueue<string>();
            queue.Enqueue("a", QueuePriority.Low);
            queue.Enqueue("b", QueuePriority.Critical);
            queue.Enqueue("c", QueuePriority.Low);
            queue.Enqueue("d", QueuePriority.Medium);
            queue.Enqueue("e", QueuePriority.Critical);
            // "c" was enqueued before "e", but after its promotion it comes out behind both
            // Critical items. The promotion therefore counts as a new arrival at Critical
            // priority.
            queue.ChangePriority("c", QueuePriority.Critical);
            // Enqueueing "a" again does not add a second copy: only five items come out.
            queue.Enqueue("a", QueuePriority.Low);

            var order = new List<string>();
            while (queue.Count > 0) order.Add(queue.Dequeue());

            Assert.Equal("b e c d a".Split(' '), order);
            // Dequeuing an empty queue and changing the priority of an item no longer queued both
            // throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => queue.Dequeue());
            Assert.Throws<InvalidOperationException>(() => queue.ChangePriority("a", QueuePriority.High));
        }

        [Fact]
        public void MutuallyExclusiveCollectionKeepsOneSelection()
        {
            var items = new MutuallyExclusiveCollection<string>();
            var events = new List<string>();
            items.Selected += i => events.Add("+" + i);
            items.Deselected += i => events.Add("-" + i);
            items.Add("a");
            items.Add("b");

            items.Select("a");
            items.Select("b");
            items.Deselect("a");
            items.Remove("b");

            // Selecting "b" first deselects "a". Deselecting the already deselected "a" raises
            // nothing. Removing the selected "b" raises its deselection.
            Assert.Equal("+a -a +b -b".Split(' '), events);
            // Once "b" has been removed, both deselecting and selecting it throw, and each message
            // names the operation that failed.
            Assert.Contains("deselect", Assert.Throws<InvalidOperationException>(() => items.Deselect("b")).Message);
            Assert.Contains("select", Assert.Throws<InvalidOperationException>(() => items.Select("b")).Message);
        }

        [Fact]
        public void SmallValueHelpers()
        {
            var flag = new SharedFlag();
            flag.SetTrue();
            // Assert.True accepts the flag directly, so SharedFlag converts to bool.
            Assert.True(flag);
            // One kilobyte counts as 1000 bytes, so 1500 kB is written as 1500000 B. Megabytes are
            // truncated rather than rounded, so 1999999 bytes is written as 1 MB.
            Assert.Equal(("1500000 B", "1500 kB", "1 MB"), (new FileSize { Kilobytes = 1500 }.BytesToString(), new FileSize { Bytes = 1500000 }.KilobytesToString(), new FileSize { Bytes = 1999999 }.MegabytesToString()));
            // The extensions come out category by category, in argument order: spreadsheet first,
            // then audio.
            Assert.Equal("xls xlsm xlsx mp3 ogg wav", string.Join(" ", FileExtensionHelper.CreateExtensionCollection(FileExtensionHelper.SPREADSHEET, FileExtensionHelper.AUDIO).Select(e => e.Extension)));

            var pooled = new PooledByteArray(new byte[] { 1, 2, 3 });
            // The pooled buffer may be longer than the data, so only the first Length bytes are
            // compared.
            Assert.Equal(new byte[] { 1, 2, 3 }, pooled.Bytes.Take(pooled.Length));
            pooled.Dispose();
            Assert.Throws<ObjectDisposedException>(() => pooled.Bytes);
            var frame = new VideoPooledByteArray(100);
            frame.Shorten(40);
            Assert.Equal(40, frame.Length);
            // Shortening is allowed only within the current length: after cutting to 40, asking
            // for 41 throws.
            Assert.Throws<InvalidOperationException>(() => frame.Shorten(41));
        }

        /// <summary>
        /// Properties are addressed by slash-separated paths under the "data" root node.
        /// </summary>
        [NestedJsonRootNode("data")]
        public class Nested
        {
            /// <summary>
            /// The JSON spells the keys "Data" and "User", so the converter is expected to match
            /// path segments regardless of case.
            /// </summary>
            [JsonProperty("user/name")] public string Name { get; set; }
            [JsonProperty("user/age")] public int Age { get; set; }
            /// <summary>
            /// Has no JsonProperty attribute, so it is read from "ids" directly under the root.
            /// </summary>
            public int[] Ids { get; set; }
            /// <summary>
            /// The path is absent from the JSON, so the initializer value is expected to survive.
            /// </summary>
            [JsonProperty("user/missing")] public string Kept { get; set; } = "kept";
        }

        [Fact]
        public void NestedJsonConverterReadsPathsUnderTheRoot()
        {
            var read = JsonConvert.DeserializeObject<Nested>(@"{""Data"":{""User"":{""name"":""Ann"",""age"":7},""ids"":[1,2]}}", new NestedJsonConverter<Nested>());

            Assert.Equal(("Ann", 7, "kept"), (read.Name, read.Age, read.Kept));
            Assert.Equal(new[] { 1, 2 }, read.Ids);
        }

        [Fact]
        public void VideoQuadFillsTheCameraView()
        {
            // A 90-degree field of view with aspect 2 means tan 45 equals 1. At depth z, the view
            // spans a half-height of z and a half-width of 2z.
            var projection = Matrix4x4.Perspective(90, 2, 0.1f, 100);

            var quad = VideoQuadProvider.MakeQuad(projection);

            var v = quad.vertices;
            Assert.True(v[0].z > 0);
            // Vertex 0 is expected at the corner (2z, z, z), and vertex 2 at the mirrored corner
            // with the same depth.
            Assert.Equal(v[0].z * 2, v[0].x, 3);
            Assert.Equal(v[0].z, v[0].y, 3);
            Assert.Equal(new Vector3(-v[0].x, -v[0].y, v[0].z), v[2]);
            // Two triangles share the diagonal from vertex 0 to vertex 2 and cover the quad.
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, quad.triangles);
        }

        [Fact]
        public void ContentSpaceConverterFollowsTheContentTransform()
        {
            var content = new GameObject("content").transform;
            content.position = new Vector3(1, 2, 3);
            content.rotation = Quaternion.Euler(0, 90, 0);
            content.localScale = Vector3.one * 2;
            Transform current = content;
            var converter = new ContentSpaceConverter(() => current);

            // Content point (1,0,0) is scaled to (2,0,0). A 90-degree turn about Y takes it to
            // (0,0,-2), and adding the content position (1,2,3) gives the expected world point
            // (1,2,1).
            var world = converter.ContentToWorld(new Vector3(1, 0, 0), Quaternion.identity);
            var back = converter.WorldToContent(world.position, world.rotation);
            // The converter reads the transform through the delegate on every call, so clearing it
            // here affects the final assertion.
            current = null;

            Assert.True((world.position - new Vector3(1, 2, 1)).magnitude < 1e-4f);
            Assert.True((back.position - new Vector3(1, 0, 0)).magnitude < 1e-4f);
            Assert.True(Mathf.Abs(Quaternion.Dot(back.rotation, Quaternion.identity)) > 0.999999f);
            // With no content transform, the position is expected to pass through unchanged.
            Assert.Equal(new Vector3(5, 6, 7), converter.ContentToWorld(new Vector3(5, 6, 7)));
        }

        [Fact]
        public void StringUtilsMatchAndCase()
        {
            // Matching ignores surrounding spaces and letter case and accepts a contained word.
            Assert.True(StringUtils.IsMatch(" Pump Housing ", "pump"));
            Assert.True(StringUtils.IsMatch("cat", "cut", out var score));
            // One of the three characters differs, so the score is 1 - 1/3. "dog" shares none of
            // the characters of "cat" and does not match.
            Assert.Equal(1 - 1 / 3.0, score, 5);
            Assert.False(StringUtils.IsMatch("cat", "dog"));
            // Each word is capitalized and the rest lowercased, and the hyphen becomes a space.
            // The special-character variant keeps the hyphen.
            Assert.Equal("Hello World Foo", StringUtils.ConvertToPascalCase("hello wORLD-foo"));
            Assert.Equal("Hello-World", StringUtils.ConvertToPascalCaseWithSpecialCharacters("hello-world"));
            Assert.Equal("turn the VALVE", StringUtils.CapitalizeMatch("turn the valve", "valve"));
            // A run of capitals stays together as one word, and a new word starts at the capital
            // before the next lowercase letter.
            Assert.Equal("My HTTP Server", StringUtils.ConvertPascalCaseToSpacedString("MyHTTPServer"));
            // The second dot in "a.b.c" is at index 3. There is no third dot, so the result is -1.
            Assert.Equal((3, -1), (StringUtils.GetNthIndex("a.b.c", '.', 2), StringUtils.GetNthIndex("a.b.c", '.', 3)));
        }

        [Fact]
        public void FileUtilsZipChunkAndCopy()
        {
            var source = Directory.CreateDirectory(Path.Combine(folder, "src")).FullName;
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            var zip = Path.Combine(folder, "out.zip");
            var big = Path.Combine(folder, "big.bin");
            // Eleven MiB of zeros, so chunking into 5 MiB pieces gives three chunks: 5, 5 and 1
            // MiB.
            File.WriteAllBytes(big, new byte[11 * 1024 * 1024]);
            File.WriteAllText(Path.Combine(folder, "bad.zip"), "no zip");
            // Written into the real streaming-assets folder, so it is deleted again once both
            // copies are done.
            var asset = Path.Combine(Application.streamingAssetsPath, "h9-asset.txt");
            File.WriteAllText(asset, "shipped");

            FileUtils.ZipDirectory(source, zip);
            FileUtils.ChunkFile(big, Path.Combine(folder, "chunks"));
            FileUtils.CopyFromStreamingAssets("h9-asset.txt", Path.Combine(folder, "copy.txt"));
            File.WriteAllText(asset, "changed");
            // The source has changed, but the copy is expected to keep its first content, so an
            // existing destination is not overwritten.
            FileUtils.CopyFromStreamingAssets("h9-asset.txt", Path.Combine(folder, "copy.txt"));
            File.Delete(asset);

            Assert.True(FileUtils.ValidateZip(zip));
            Assert.False(FileUtils.ValidateZip(Path.Combine(folder, "bad.zip")));
            // The empty "sub" directory is expected not to appear as an entry in the archive.
            Assert.Equal(new[] { "a.txt" }, new ICSharpCode.SharpZipLib.Zip.ZipFile(zip).Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name));
            Assert.Equal(3, FileUtils.ExpectedChunkCount(big));
            // The chunks are files named 0, 1 and 2 inside the chunks folder.
            Assert.Equal(new long[] { 5 << 20, 5 << 20, 1 << 20 }, Enumerable.Range(0, 3).Select(i => FileUtils.GetFileSize(Path.Combine(folder, "chunks", i.ToString()))));
            Assert.Equal("shipped", File.ReadAllText(Path.Combine(folder, "copy.txt")));
            Assert.False(FileUtils.DoesFileExist(Path.Combine(folder, "none")));
        }

        /// <summary>
        /// Empty behaviour used only as a host for coroutines.
        /// </summary>
        class Runner : MonoBehaviour { }

        [Fact]
        public void CoroutineUtilsAndProgressFakerRunInThePlayerLoop()
        {
            // Fails on its second step, after yielding once, so the error must cross the
            // nested-iterator boundary to reach the callback.
            IEnumerator Failing() { yield return null; throw new InvalidOperationException("inner"); }
            IEnumerator Outer() { yield return null; yield return Failing(); }
            var runner = new GameObject("runner").AddComponent<Runner>();
            var outcomes = new List<string>();
            var progress = new List<float>();
            var faker = new ProgressFaker();
            // The callback gets the exception, or null on normal completion, which is logged as
            // "done".
            runner.StartCoroutine(CoroutineUtils.RunThrowingIterator(Outer(), e => outcomes.Add(e?.Message ?? "done")));
            runner.StartCoroutine(CoroutineUtils.RunThrowingIterator(Empty(), e => outcomes.Add(e?.Message ?? "done")));
            runner.StartCoroutine(CoroutineUtils.DelaySeconds(() => outcomes.Add("delayed"), 0.5f));
            runner.StartCoroutine(faker.Run(progress.Add, 1));
            IEnumerator Empty() { yield return null; }

            // After sixty steps, the fake progress is expected to lie between 0.55 and 0.7. After
            // six hundred more, it should be at least 0.99 but no more than 1. Only Done makes
            // ComputeProgress return exactly 1.
            for (int frame = 0; frame < 60; frame++) PlayerLoop.Step();
            var afterOneSecond = progress.Last();
            for (int frame = 0; frame < 600; frame++) PlayerLoop.Step();
            faker.Done();

            // The empty routine finishes first, after one yield. The nested failure follows. The
            // half-second delay reports last.
            Assert.Equal(new[] { "done", "inner", "delayed" }, outcomes);
            Assert.InRange(afterOneSecond, 0.55f, 0.7f);
            Assert.InRange(progress.Last(), 0.99f, 1f);
            Assert.Equal(1f, faker.ComputeProgress());
        }
    }
}
