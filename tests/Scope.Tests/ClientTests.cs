/*
 * Exercises the client request classes against a CMS server started afresh for each test. The
 * constructor points the static endpoint settings and the cache base folder at per-test locations,
 * and Dispose puts them back, because these are static and shared with other tests. The Engine
 * collection keeps xUnit from running these tests in parallel with others that touch the same
 * statics. Several tests first run requests online, then dispose the server and check that the
 * same requests fall back to what the cache kept.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CmsStandIn;
using Newtonsoft.Json.Linq;
using Scope.Core;
using Scope.Core.Logging;
using Scope.Requests;
using Scope.WebModels;
using UnityEngine;
using Xunit;

namespace Scope.Tests
{
    /// <summary>The client layer against the CMS stand-in (started per test on a free loopback port).</summary>
    [Collection("Engine")]
    public class ClientTests : IDisposable
    {
        /// <summary>
        /// Device identity sent with every Login; the same object is later put inside a session
        /// event, so it must serialize.
        /// </summary>
        static readonly SystemInformation Device = new SystemInformation("Linux", "test-box", "device-1");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temporary folder,
        /// which Dispose deletes.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid());
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the previous static
        /// values, which Dispose restores.
        /// </summary>
        readonly string cacheFolder = UnifiedIO.SystemIO.Internal.Path.BaseFolder, customUrl = Endpoints.CUSTOM_API_URL;
        readonly CmsServer server;

        public ClientTests()
        {
            // The server keeps its files under folder/cms; DownloadsBundleAndImageIntoTheCache
            // compares a download byte for byte with pump.bundle there.
            server = CmsStandIn.Start(Path.Combine(folder, "cms"));
            UnifiedIO.SystemIO.Internal.Path.BaseFolder = Path.Combine(folder, "app");
            // Dropping what the cache holds in memory means later reads go to the new base folder
            // rather than to data loaded from the previous one.
            Cache.Unload();
            Endpoints.MODE = Endpoints.APIMode.CUSTOM_API_URL;
            // With MODE set to CUSTOM_API_URL, requests go to this URL; the error-report test
            // relies on that mode to suppress reports.
            Endpoints.CUSTOM_API_URL = server.Url;
        }

        /// <summary>
        /// The server is stopped first and the folder is deleted last, because the cache files
        /// written during the test live under it.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            Endpoints.MODE = Endpoints.APIMode.PRODUCTION;
            Endpoints.CUSTOM_API_URL = customUrl;
            UnifiedIO.SystemIO.Internal.Path.BaseFolder = cacheFolder;
            Cache.Unload();
            // LocationService.DeviceFix and PlayerLoop are static, so a test that sets them would
            // otherwise leak into the next test.
            LocationService.DeviceFix = null;
            PlayerLoop.Reset();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Takes the first company as current, because uploads and other company-scoped requests
        /// read CurrentCompany.
        /// </summary>
        static async Task<User> SignIn(string name = "ann")
        {
            User user = (await new Login(name, name + "-secret", Device).Execute()).Content.User;
            user.CurrentCompany = user.Companies[0];
            return user;
        }

        /// <summary>
        /// Builds a user from JSON without any request, for cache tests that need no server.
        /// </summary>
        static User Offline(string name) =>
            new User(new JObject { ["id"] = 1, ["username"] = name, ["email"] = name + "@acme.test", ["guest"] = false, ["permalink"] = name });

        [Fact]
        public async Task SignsInByPasswordOrToken()
        {
            var ok = await new Login("ann", "ann-secret", Device).Execute();
            Assert.Null(ok.Error);
            Assert.Equal(("ann", "Acme & Co"), (ok.Content.User.Username, ok.Content.User.Companies.Single().Name));
            Assert.False(string.IsNullOrEmpty(ok.Content.User.AuthToken));
            // Rebuilding the user from GetUserJSON must keep the company logo as an absolute URL
            // on the server.
            Assert.Equal(server.Url + "/files/logo.png", new User(ok.Content.User.GetUserJSON()).Companies[0].LogoURL);

            // The server's account for bob is expected to come back without an email.
            Assert.Null((await new Login("bob", "bob-secret", Device).Execute()).Content.User.Email);

            var wrong = await new Login("ann", "not-it", Device).Execute();
            Assert.Null(wrong.Content);
            Assert.IsType<Login.IncorrectCredentials>(wrong.Error);

            var byToken = new Authenticate(ok.Content.User.AuthToken);
            var again = await byToken.Execute();
            Assert.Equal(1, again.Content.User.ID);
            // The cached reply to the token login is expected to have no auth_token, so the token
            // is not written to the cache.
            Assert.Null(Cache.GetDocument(again.Content.User, byToken.URL)["auth_token"]);
        }

        [Fact]
        public async Task ListsScenariosAndVersionsAndKeepsThemForOffline()
        {
            User user = await SignIn();
            var scenarios = (await new ScenariosLoader(user).Execute()).Content.ToList();
            Assert.Equal(new[] { "Pump service", "Valve check" }, scenarios.Select(s => s.Name));
            Assert.All(scenarios, s => Assert.Equal("Acme & Co", s.Company.Name));
            Scenario pump = scenarios[0];
            var versions = new GetArcontents(pump, user);
            // Versions arrive newest first: content 101 before 100, with bundles 1010 and 1000 in
            // the same order.
            Assert.Equal(new[] { 101, 100 }, (await versions.Execute()).Content.Select(c => c.Id));
            Assert.Equal(new[] { 1010, 1000 }, versions.Bundles.Select(b => b.Id));
            // Downloading pump's latest bundle is what makes it count as cached at the offline
            // check below.
            await new DownloadVersioned(user, pump.LastPublishedContent.DownloadURL, pump.Version).DownloadToStream(new MemoryStream());

            server.Dispose();
            // With the server gone, a live listing fails with Timeout and does not throw.
            Assert.IsType<Timeout>((await new ScenariosLoader(user).Execute()).Error);
            // Only Pump service is marked Cached, because only its bundle was downloaded above.
            Assert.Equal(new[] { "Pump service" }, new ScenariosLoader(user).Cached().Where(s => s.Cached).Select(s => s.Name));
            Assert.Equal(new[] { 2, 1 }, new GetArcontents(pump, user).Cached().Select(c => c.Version));
        }

        [Fact]
        public async Task DownloadsBundleAndImageIntoTheCache()
        {
            User user = await SignIn();
            string url = server.Url + "/files/pump.bundle";
            string path = (await new DownloadVersioned(user, url, 2).DownloadToStream(new MemoryStream())).Content;
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "cms", "pump.bundle")), File.ReadAllBytes(path));
            Assert.Equal(CmsStandIn.Png, (await new ImageBytesDownload(user, user.Companies[0].LogoURL).Execute()).Content);

            server.Dispose();
            // Cached lookups match the version: version 2 was downloaded and returns the same
            // path, while version 3 gives null.
            Assert.Equal(path, new DownloadVersioned(user, url, 2).Cached());
            Assert.Null(new DownloadVersioned(user, url, 3).Cached());
            // The logo bytes also come back from the cache after the server stops.
            Assert.Equal(CmsStandIn.Png, new ImageBytesDownload(user, user.Companies[0].LogoURL).Cached());
        }

        [Fact]
        public async Task UploadsPhotoOrReturnsTheUploadError()
        {
            User user = await SignIn();
            var upload = await new PhotoUpload(user, CmsStandIn.Png, "shot.png", user.CurrentCompany).Execute();
            Assert.Equal("shot.png", upload.Content.PhotoFileName);
            Assert.Equal(CmsStandIn.Png, server.Photos[upload.Content.ID]);

            // The server accepts the .png name but refuses the same bytes as shot.gif, which
            // surfaces as PhotoUploadError in Error.
            var refused = await new PhotoUpload(user, CmsStandIn.Png, "shot.gif", user.CurrentCompany).Execute();
            Assert.IsType<PhotoUpload.PhotoUploadError>(refused.Error);
        }

        [Fact]
        public async Task CreatesSessionsAndPostsAndDownloadsTheirEvents()
        {
            User user = await SignIn();
            Scenario pump = (await new ScenariosLoader(user).Execute()).Content.First();
            int content = pump.LastPublishedContent.Id;
            var order = new NameValueCollection { { "work_order", "WO-42" } };
            Guid first = (await new CreateWorkInstructionSession(user, content, order, SessionTypes.Persistent).Execute()).Content;
            // Passing the first session's guid creates a follow-on session; the listing returns
            // both in creation order.
            Guid next = (await new CreateWorkInstructionSession(user, content, first, order).Execute()).Content;
            Assert.Equal(new[] { first, next }, (await new GetWorkInstructionSessions(user, pump).Execute()).Content.Select(s => s.Guid));

            var at = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
            var events = new[]
            {
                new ScenarioSessionEvent(0, null, at, user.PermaLink, new EnterScenarioSessionEventData(ScenarioSessionEnterSources.ProjectLoad, new Location(52.5f, 13.4f), Device)),
                new ScenarioSessionEvent(3, null, at.AddSeconds(1), user.PermaLink, new ViewStepEventData(new NavigationSource("Next"), new[] { new UserPermaLink("bob") })),
                new ScenarioSessionEvent(3, 7, at.AddSeconds(2), user.PermaLink, new ChecklistItemCompleteEventData(new JValue(true), null, "ann")),
                new ScenarioSessionEvent(4, 9, at.AddSeconds(3), user.PermaLink, new QuizItemCompleteEventData(new JValue("b"), null, "ann", true, false, 2, 1, true, true, 0.5f, 4, 2, 1, 1, 0, 0, 1)),
                new ScenarioSessionEvent(4, null, at.AddSeconds(4), user.PermaLink, new ExitScenarioSessionEventData(ScenarioSessionExitSources.Menu)),
            };
            // Each event is tied to the first session through SessionGUID before the batch upload.
            foreach (var e in events) e.SessionGUID = first;
            var serializer = new ScenarioSessionEventJSONSerializer();
            var posted = (await new ScenarioSessionEventBatchUpload(user, content, serializer, events).Execute()).Content;
            Assert.Equal((first, 5), (posted.SessionGUID, posted.EventsCreated));

            var back = (await new ScenarioSessionEventDownload(user, pump.LastPublishedContent, serializer, first, new string[0]).Execute()).Content;
            // Events are compared as serialized JSON text, so every field of all five event kinds
            // must survive the upload and download unchanged.
            Assert.Equal(events.Select(e => serializer.Serialize(e).ToString()), back.Select(e => serializer.Serialize(e).ToString()));
            var steps = (await new ScenarioSessionEventDownload(user, pump.LastPublishedContent, serializer, first, new[] { "view_step" }).Execute()).Content;
            // Filtering by "view_step" leaves only the ViewStepEventData event, which was posted
            // with step 3.
            Assert.Equal(3, steps.Single().StepID);
        }

        [Fact]
        public async Task UploadsSequenceSchemaAndReadsCountAndApplicationInfo()
        {
            User user = await SignIn();
            var schema = new JObject { ["sequences"] = new JArray(new JObject { ["name"] = "Setup" }, new JObject { ["name"] = "Service" }) };
            // Both calls return 2 for the two sequences; content 100 received no schema, so its
            // count stays 0.
            Assert.Equal(2, (await new UploadARContentSequences(user, 101, schema).Execute()).Content);
            Assert.Equal(2, (await new GetARContentSequenceCount(user, 101).Execute()).Content);
            Assert.Equal(0, (await new GetARContentSequenceCount(user, 100).Execute()).Content);
            Assert.Equal("3.4.0", (string)JObject.Parse((await new GetApplicationInfo(user).Execute()).Content)["version"]);
        }

        [Fact]
        public async Task LicenceIsRefusedByTheServerAndABadFileIsRejected()
        {
            User user = await SignIn();
            // This server issues no licence keys, so the download throws with the server's message
            // and no licence is installed.
            var refused = await Assert.ThrowsAsync<Exception>(() => License.DownloadLicense(user));
            Assert.Equal("This server issues no licence keys", refused.Message);
            Assert.False(License.HasLicense);
            // Without a path, the constructor finds no licence file and throws
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new License());

            string file = Path.Combine(folder, "license.lic");
            // A file with JSON followed by a base64 line and a file with the JSON alone are both
            // expected to be rejected.
            File.WriteAllText(file, "{\"licenses\":[]}\n" + Convert.ToBase64String(new byte[128]));
            Assert.Throws<InvalidLicenseException>(() => new License(file));
            File.WriteAllText(file, "{\"licenses\":[]}");
            Assert.Throws<InvalidLicenseException>(() => new License(file));
        }

        [Fact]
        public async Task ReadsTheDeviceLocation()
        {
            LocationService.DeviceFix = new LocationInfo(52.52f, 13.4f, 30, 5, 5, 0);
            var fix = await new LocationData().Execute();
            // With a fix set, the request returns OK and the fix's latitude.
            Assert.Equal((LocationData.ResponseType.OK, 52.52f), (fix.response, fix.location.latitude));
            LocationService.DeviceFix = null;
            // Without a fix, the request reports LocationDataDisabled and does not fail.
            Assert.Equal(LocationData.ResponseType.LocationDataDisabled, (await new LocationData().Execute()).response);
        }

        [Fact]
        public async Task ReportsALoggedExceptionUnlessTheServerIsOnPremises()
        {
            // The notifier is expected to replace Debug's log handler, so the previous handler is
            // restored in finally.
            ILogHandler previous = UnityEngine.Debug.unityLogger.logHandler;
            string host = Environment.GetEnvironmentVariable("AIRBRAKE_HOST");
            // The environment variable points error reports at the test server, which records each
            // report it receives in Notices.
            Environment.SetEnvironmentVariable("AIRBRAKE_HOST", server.Url);
            try
            {
                new AirbrakeEventNotifier("7", "report-key", new SessionFrameRenderer.WWWFactory());
                UnityEngine.Debug.LogException(new InvalidOperationException("on premises"));
                // In the custom-URL mode set by the constructor, the logged exception produces no
                // report.
                Assert.Empty(server.Notices);

                Endpoints.MODE = Endpoints.APIMode.PRODUCTION;
                UnityEngine.Debug.LogException(new InvalidOperationException("pump pressure out of range"));
                // Sending a report is asynchronous, so the test polls up to 100 times 50 ms, about
                // 5 seconds, for the first report to arrive.
                for (int i = 0; i < 100 && server.Notices.Count == 0; i++) await Task.Delay(50);
                JToken error = server.Notices.Single()["errors"][0];
                Assert.Equal(("System.InvalidOperationException", "pump pressure out of range"), ((string)error["type"], (string)error["message"]));
            }
            finally
            {
                UnityEngine.Debug.unityLogger.logHandler = previous;
                Environment.SetEnvironmentVariable("AIRBRAKE_HOST", host);
            }
        }

        [Fact]
        public async Task CachesDocumentsBytesAndStreamsPerUserWithVersions()
        {
            User ann = Offline("ann"), bob = Offline("bob");
            Cache.CacheDocument(ann, "doc", new JObject { ["a"] = 1 });
            Cache.CacheBytes(ann, "img", new byte[] { 1, 2 }, 3);
            string path = await Cache.CacheStream(ann, "file", new MemoryStream(new byte[] { 9 }), 5);
            // After Unload, each read below must come from disk, so this checks persistence rather
            // than memory.
            Cache.Unload();

            Assert.Equal(1, (int)Cache.GetDocument(ann, "doc")["a"]);
            Assert.Equal(new byte[] { 1, 2 }, Cache.GetBytes(ann, "img"));
            Assert.Equal(path, Cache.GetStreamPath(ann, "file"));
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(path));
            // The bytes were stored as version 3, so asking for 3 succeeds and 4 fails.
            Assert.Equal((true, false), (Cache.ContainsVersion(ann, "img", 3), Cache.ContainsVersion(ann, "img", 4)));
            // Entries belong to one user; bob does not see ann's bytes under the same key.
            Assert.Null(Cache.GetBytes(bob, "img"));
            Cache.Clear();
            // Clear removes the cached documents and also deletes the files written by
            // CacheStream.
            Assert.False(Cache.Contains(ann, "doc") || File.Exists(path));
        }

        [Theory]
        [InlineData("401 {\"error_code\":\"401.1\"}", "Unauthorized 401.1")]
        [InlineData("423 {\"error_code\":\"423.1\"}", "AccountLocked 423.1")]
        [InlineData("423 {\"error_code\":\"423.2\"}", "AccountNotConfirmed 423.2")]
        [InlineData("500 {}", "InternalServer 500")]
        [InlineData("503 {}", "Error 503")]
        [InlineData("404- {}", "Offline 404")]
        [InlineData("200 not json", "ParseError 200")]
        [InlineData("429 {}|200 {\"id\":1,\"username\":\"ann\",\"email\":\"a@acme.test\",\"guest\":false,\"permalink\":\"ann\"}", "signed in")]
        [InlineData("", "Timeout 999")]
        public async Task ErrorsMapByStatusAndCode(string replies, string expected)
        {
            Endpoints.CUSTOM_API_URL = replies == "" ? "http://127.0.0.1:" + CmsStandIn.FreePort() : CmsStandIn.Responder(replies.Split('|'));
            var response = await new Login("ann", "ann-secret", Device).Execute();
            // The outcome is the error's type name and raw code, for example "AccountLocked
            // 423.1", or "signed in" when there is no error.
            Assert.Equal(expected, response.Error == null ? "signed in" : $"{response.Error.GetType().Name} {response.Error.RawErrorCode}");
        }

        [Theory]
        [InlineData("ann", "http://h/f?a=1&user_token=t1", "ann", "http://h/f?a=1&user_token=t2", true)]
        [InlineData("ann", "http://h/f", "Ann", "http://h/f", true)]
        [InlineData("ann", "http://h/f", "bob", "http://h/f", false)]
        [InlineData("ann", "http://h/f?user_token=t1", "ann", "http://h/f?user_token=t2", false)]
        public void CacheKeysIgnoreTheTokenAndCaseButNotTheUser(string user, string url, string otherUser, string otherUrl, bool shared)
        {
            // Only the first user's entry is written; the check asks whether the second user and
            // URL find it.
            Cache.CacheBytes(Offline(user), url, new byte[] { 1 });
            Assert.Equal(shared, Cache.Contains(Offline(otherUser), otherUrl));
        }

        [Theory]
        [InlineData("wl_viewer", "2099-01-01T00:00:00Z", "WorkLink")]
        [InlineData("rar_tech", "2099-01-01T00:00:00Z", "RemoteAR")]
        [InlineData("wl_viewer", "2000-01-01T00:00:00Z", "ExpiredLicenseException")]
        [InlineData("unknown", "2099-01-01T00:00:00Z", "")]
        [InlineData(null, null, "DeprecatedLicenseException")]
        public void LicenceFileKeysAreParsedAndExpire(string type, string expires, string expected)
        {
            // A null type writes "keys" in place of "licenses", which the last row expects to
            // raise DeprecatedLicenseException.
            string json = type == null ? "{\"keys\":[]}" : new JObject { ["licenses"] = new JArray(new JObject { ["uuid"] = "k1", ["company"] = "Acme & Co",
                ["user_id"] = 1, ["product"] = "p", ["license_type"] = type, ["expires_at"] = expires }) }.ToString(Newtonsoft.Json.Formatting.None);
            var file = new LicenseFile(Encoding.UTF8.GetBytes(json));
            string outcome;
            try
            {
                file.ReadData(json);
                // Lists each licence type for which both the user's key check and the company's
                // check pass; "unknown" passes neither and gives an empty string, and a past
                // expiry throws ExpiredLicenseException.
                outcome = string.Join(",", new[] { LicenseType.WorkLink, LicenseType.RemoteAR }.Where(t => file.HasValidKeyOfType(t) && file.CompanyHasValidKeyOfType("Acme & Co", t)));
            }
            catch (LicenseException e) { outcome = e.GetType().Name; }
            Assert.Equal(expected, outcome);
        }
    }
}
