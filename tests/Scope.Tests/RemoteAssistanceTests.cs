/*
 * Exercises the remote assistance stack end to end with real loopback sockets and the engine's
 * global state. The areas covered are UDP and length-framed TCP reading through NetworkReader,
 * endpoint conversion, protocol token encoding across layout versions, the bit-level packet
 * pointer, recording and then rendering annotation sessions, encrypted per-user settings,
 * PlayerPrefs calls from worker threads, and version parsing. Each test instance gets its own temp
 * folder. Dispose clears PlayerPrefs, resets PlayerLoop and deletes the folder, so no state
 * carries into the next test. The nested doubles supply a no-op event sink, a token-only user
 * session, and a session that reports a fixed CMS domain which shows up in the settings storage
 * keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Scope.Core;
using Scope.Core.ARPlatform;
using Scope.Core.NetworkServices;
using Scope.RemoteAR;
using Scope.RemoteAR.Services;
using Scope.RemoteAR.SessionPersistence;
using Scope.RemoteAR.SessionPlayback;
using Scope.RemoteAR.UI.Annotation;
using Scope.SessionFrameRenderer;
using Scope.WebModels;
using UdpKit;
using UdpKit.Interfaces;
using UdpKit.Token;
using UnityEngine;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another. That matters here because they share
    /// PlayerPrefs and scene objects.
    /// </summary>
    [Collection("Engine")]
    public class RemoteAssistanceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own GUID-named
        /// folder.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "n8-" + Guid.NewGuid())).FullName;
        static readonly UdpIPv4Address Loopback = new UdpIPv4Address(IPAddress.Loopback);

        public void Dispose()
        {
            PlayerPrefs.DeleteAll();
            PlayerLoop.Reset();
            // The recursive delete also removes the recordings subfolder written by the rendering
            // test.
            Directory.Delete(folder, true);
        }

        // ---- Sockets ----

        [Fact]
        public void UdpDatagramsAreReadByTheNetworkReaderAndAnswered()
        {
            var platform = new DotNetPlatform();
            using (var server = platform.CreateNativeUdpSocket())
            using (var client = platform.CreateNativeBroadcastSocket(new UdpEndPoint(Loopback, 0)))
            {
                // The server binds to port 0. The broadcast client was already given an endpoint
                // at creation, and the next assert checks that a real port was assigned.
                Assert.True(server.Bind(new UdpEndPoint(Loopback, 0)));
                Assert.NotEqual(0, client.LocalEndPoint.Port);

                UdpEndPoint sender = default;
                // The handler records who sent the datagram and replies through the context. The
                // reply length is bytes + 5 for the "pong:" prefix, so "ping" comes back as 9
                // bytes.
                var reader = new NetworkReader(platform, new UdpPlatformSocket(server, "UDP", Events.None, Events.None), (id, context, bytes, data) =>
                {
                    sender = context.EndPoint;
                    context.Send(Encoding.ASCII.GetBytes("pong:" + Encoding.ASCII.GetString(data, 0, bytes)), bytes + 5);
                }, 1024);
                client.SendData(Encoding.ASCII.GetBytes("ping"), 4, new UdpEndPoint(Loopback, server.LocalEndPoint.Port));

                var buffer = new byte[64];
                UdpEndPoint from = default;
                // Waits up to 2000 ms for the reply datagram.
                Assert.True(client.Poll(2000));
                Assert.Equal("pong:ping", Encoding.ASCII.GetString(buffer, 0, client.ReceiveData(buffer, buffer.Length, ref from)));
                // The reply leaves from the server's port, and the handler saw the client's
                // endpoint. Together these show that context.EndPoint is the datagram's source and
                // Send answers it.
                Assert.Equal(new UdpEndPoint(Loopback, server.LocalEndPoint.Port), from);
                Assert.Equal(client.LocalEndPoint, sender);
                reader.Close();
                // The reader is confirmed stopped before the using blocks dispose the sockets
                // under it.
                Assert.True(reader.AwaitStopped(2000));
            }
        }

        [Fact]
        public void FramedTcpClientExchangesMessagesAndSeesThePeerClose()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var platform = new DotNetPlatform();
                var client = platform.CreateNativeTcpSocket(new UdpEndPoint(Loopback, (ushort)((IPEndPoint)listener.LocalEndpoint).Port));
                // AcceptSocket blocks until the client created above has connected.
                using (var peer = listener.AcceptSocket())
                {
                    var received = new System.Collections.Concurrent.BlockingCollection<string>();
                    var reader = new NetworkReader(platform, new TcpPlatformSocket(client), (id, context, bytes, data) =>
                    {
                        received.Add(context.Priority + " " + Encoding.ASCII.GetString(data, 0, bytes));
                        context.Send(Encoding.ASCII.GetBytes("world"), 5);
                    }, 2048);
                    // Each frame is a two-byte length prefix (0, 5) followed by the payload. The
                    // handler receives only the 5 payload bytes, reported at priority High.
                    peer.Send(new byte[] { 0, 5 }.Concat(Encoding.ASCII.GetBytes("hello")).ToArray());

                    Assert.True(received.TryTake(out var message, 2000));
                    Assert.Equal("High hello", message);
                    var reply = new byte[7];
                    // Receive may return fewer bytes than asked, so it loops until all 7 arrive: 2
                    // prefix bytes plus the 5 bytes of "world". This shows that context.Send adds
                    // the same framing.
                    for (int n = 0; n < reply.Length;) n += peer.Receive(reply, n, reply.Length - n, SocketFlags.None);
                    Assert.Equal(new byte[] { 0, 5 }.Concat(Encoding.ASCII.GetBytes("world")), reply);
                    Assert.True(client.Connected());

                    peer.Close();
                    // Once the peer closes, Connected must turn false within 2 s.
                    Assert.True(SpinWait.SpinUntil(() => !client.Connected(), 2000));
                    reader.Close();
                    Assert.True(reader.AwaitStopped(2000));
                    client.Dispose();
                }
            }
            finally
            {
                // The listener is stopped in finally so a failed assert still releases the port.
                listener.Stop();
            }
        }

        [Fact]
        public void EndpointsConvertAndMappedAddressesComeBackAsIPv4()
        {
            var v4 = new UdpEndPoint(new UdpIPv4Address(IPAddress.Parse("10.1.2.3")), 5000);

            // With true, the IPv4 endpoint becomes its IPv4-mapped IPv6 form. With false, it stays
            // plain IPv4. A default endpoint with true maps to IPv6Any.
            Assert.Equal(new IPEndPoint(IPAddress.Parse("::ffff:10.1.2.3"), 5000), UdpEndPoint.ConvertEndPoint(v4, true));
            Assert.Equal(new IPEndPoint(IPAddress.Parse("10.1.2.3"), 5000), UdpEndPoint.ConvertEndPoint(v4, false));
            Assert.Equal(IPAddress.IPv6Any, UdpEndPoint.ConvertEndPoint(default(UdpEndPoint), true).Address);
            // Converting an IPEndPoint keeps the mapped IPv6 form, so it only equals the IPv4
            // endpoint after ReMap turns its address back into a UdpIPv4Address.
            var mapped = UdpEndPoint.ConvertEndPoint(new IPEndPoint(IPAddress.Parse("::ffff:10.1.2.3"), 5000));
            Assert.NotEqual(v4, mapped);
            Assert.Equal(v4, UdpEndPoint.ReMapIPV4MappedIPV6Address(mapped));
            Assert.IsType<UdpIPv4Address>(UdpEndPoint.ReMapIPV4MappedIPV6Address(mapped).Address);
            // A plain IPv6 address is left unchanged by ReMap, and ToString puts the address in
            // brackets before the port.
            var v6 = UdpEndPoint.ConvertEndPoint(new IPEndPoint(IPAddress.Parse("fe80::1"), 7));
            Assert.Equal(v6, UdpEndPoint.ReMapIPV4MappedIPV6Address(v6));
            Assert.Equal("[fe80::1]:7", v6.ToString());
        }

        // ---- Peer tokens ----

        [Fact]
        public void PeerTokenCarriesTheLocalIdentityIntoTheCallSessions()
        {
            var company = new Company(JObject.Parse($"{{id: 7, name: 'Acme', uuid: '{Guid.NewGuid()}'}}"));
            var local = new LocalSession(new UserPermaLink("alice"), "Alice", Guid.NewGuid(), company);
            local.Token.DeviceName = "tablet";
            local.Token.NumberOfClientsConnected = 3;
            var packet = new UdpPacket(512);
            // Ptr counts bits, so Ptr / 8 gives the byte length the reading packet is handed.
            local.Token.Write(packet);

            var token = new ServerProtocolToken();
            token.Read(new UdpPacket(packet.Data, packet.Ptr / 8));
            // The round trip preserves the display name, user id, peer id, company id 7, device
            // name and connected-client count.
            Assert.Equal(("Alice", "alice", local.PeerId, 7, "tablet", (byte)3),
                (token.Name, token.UserID, token.PeerID, token.CurrentCompanyID, token.DeviceName, token.NumberOfClientsConnected));

            // A caller session takes its contact from the session's token and is marked Outgoing.
            var caller = ConnectedSession.CreateForCaller(new UserSession(token), PlatformType.MOCK, company);
            Assert.Equal(("alice", "Alice", local.PeerId, CallDirection.Outgoing), (caller.ContactPermalink.ToString(), caller.ContactName, caller.ConnectedPeerID, caller.Direction));

            var callId = Guid.NewGuid();
            var callee = ConnectedSession.CreateForCallee(token, callId, Guid.NewGuid(), "sdp", company);
            // UpdateSession replaces the contact with the event's user. The assert below shows the
            // event's ARPlatform field becoming ContactARPlatform.
            callee.UpdateSession(new InitiateConnectionEvent { UserID = "bob", Username = "Bob", Version = "WorkLink 2.12.70", ARPlatform = 12, Platform = 11 });
            Assert.Equal(("bob", "Bob", PlatformType.ARFoundationMesh, CallDirection.Incoming, callId), (callee.ContactPermalink.ToString(), callee.ContactName, callee.ContactARPlatform, callee.Direction, callee.CallSessionGUID));
            Assert.True(callee.ClientVersion.IsCompatibleWith(Scope.RemoteAR.Version.Current));
            var peer = Guid.NewGuid();
            // ConnectedTo overwrites the peer id that was taken from the token.
            callee.ConnectedTo(peer);
            Assert.Equal(peer, callee.ConnectedPeerID);
        }

        [Fact]
        public void PacketPointerCountsBitsAndBytesNeedNotBeAligned()
        {
            // Ptr counts bits, not bytes. One byte moves it to 8, and setting 12 makes the next
            // int start in the middle of byte 1.
            var packet = new UdpPacket(16);
            packet.WriteByte(0xAB);
            Assert.Equal(8, packet.Ptr);
            packet.Ptr = 12;
            packet.WriteInt(-2);
            packet.WriteString("hé");
            // Bits are packed least significant first. -2 is 0xFFFFFFFE, so its low nibble 0xE
            // lands in the upper half of byte 1 (giving 0xE0), and the next 8 bits, all ones, fill
            // byte 2 with 0xFF.
            Assert.Equal(new byte[] { 0xAB, 0xE0, 0xFF }, packet.Data.Take(3));

            var read = new UdpPacket(packet.Data, 13) { Ptr = 12 };
            Assert.Equal(-2, read.ReadInt());
            Assert.Equal("hé", read.ReadString());
            // 12 + 32 bits for the int, plus 56 bits for the string, gives 100.
            Assert.Equal(100, read.Ptr);
            // 13 bytes is 104 bits, so 4 bits remain. CanRead(4) holds, CanRead(8) fails, and
            // ReadByte throws.
            Assert.True(read.CanRead(4));
            Assert.False(read.CanRead(8));
            Assert.Throws<IndexOutOfRangeException>(() => read.ReadByte());
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(4)]
        public void OlderTokenVersionsStillRead(int version)
        {
            var packet = new UdpPacket(256);
            // In the oldest layout the first byte is 42 rather than a version number, and no
            // company count follows the names.
            packet.WriteByte((byte)(version == 0 ? 42 : version));
            packet.WriteString("Carol");
            packet.WriteString("");
            if (version == 0)
            {
                packet.WriteString("Acme");
                packet.WriteString("c1");
            }
            else
            {
                // From version 1 on, an int count comes before the company name and id lists.
                packet.WriteInt(1);
                packet.WriteString("Acme");
                packet.WriteString("c1");
            }
            if (version >= 2)
            {
                // From version 2 on, an empty length-prefixed byte array precedes the
                // connected-client count, here 2.
                packet.WriteByteArrayLengthPrefixed(new byte[0], 0);
                packet.WriteByte(2);
            }
            var peer = Guid.NewGuid();
            if (version >= 4)
            {
                // From version 4 on, the user id, device name and peer id follow. The peer id is
                // written as an explicit length of 16 and then the GUID bytes.
                packet.WriteString("carol");
                packet.WriteString("phone");
                packet.WriteInt(16);
                packet.WriteByteArray(peer.ToByteArray());
            }

            // CurrentCompanyID is preset to 9 and checked afterwards, which shows that none of
            // these layouts overwrite it.
            var token = new ServerProtocolToken { CurrentCompanyID = 9 };
            token.Read(new UdpPacket(packet.Data, packet.Ptr / 8));

            Assert.Equal("Carol", token.Name);
            Assert.Equal(new[] { "Acme" }, token.Companies);
            Assert.Equal(new[] { "c1" }, token.CompaniesID);
            // Fields missing from older layouts keep their defaults: 0, null and Guid.Empty.
            Assert.Equal(version >= 2 ? 2 : 0, token.NumberOfClientsConnected);
            Assert.Equal(version >= 4 ? "carol" : null, token.UserID);
            Assert.Equal(version >= 4 ? peer : Guid.Empty, token.PeerID);
            Assert.Equal(9, token.CurrentCompanyID);
        }

        // ---- Recorded sessions ----

        [Fact]
        public void RecordedSessionRendersWithTheAnnotationsAsRecorded()
        {
            var provider = new FileRecordingStreamProvider();
            provider.SetupPath(Path.Combine(folder, "recordings"));
            var recorder = new SessionFileRecorder(new SessionArtifactSerializer(), () => 1f, () => "model", () => "os");
            recorder.StartRecording(provider);
            // The first frame creates arrow 1 and speech bubble 2. The second moves and recolours
            // the arrow and sets the bubble's text. The third deletes the bubble.
            recorder.WriteFrameRecord(Frame(1000, RecorderEventFactory.CreationRecorderEvent(1, RecorderEventClass.ARROW),
                RecorderEventFactory.CreationRecorderEvent(2, RecorderEventClass.SPEECHBUBBLE)));
            recorder.WriteFrameRecord(Frame(1100,
                RecorderEventFactory.CreateUpdateVector3Event(1, RecorderEventClass.ARROW, RecorderEventProperty.LOCALPOSITION, new Vector3(1, 2, 3)),
                RecorderEventFactory.CreateUpdateColorEvent(1, RecorderEventClass.ARROW, RecorderEventProperty.COLOR, Color.red),
                RecorderEventFactory.CreateUpdateStringEvent(2, RecorderEventClass.SPEECHBUBBLE, RecorderEventProperty.TEXT, "check valve")));
            recorder.WriteFrameRecord(Frame(1200, RecorderEventFactory.DeletionRecorderEvent(2, RecorderEventClass.SPEECHBUBBLE)));
            recorder.StopRecording();
            var path = provider.GetPath(StreamType.ANNOTATIONLOG);
            // Three frames produce four lines, so the log holds one line beyond the frame records.
            Assert.Equal(4, File.ReadAllLines(path).Length);

            // The scene must be built first because the renderer's control factory is found with
            // FindObjectOfType.
            global::Program.BuildScene();
            var frames = new MemoryStream();
            new SessionFrameRendererApplication(new LocalRecordingManifestLoader(), UnityEngine.Object.FindObjectOfType<PlaybackAnnotationUIControlFactory>())
                .RenderToStream(8, 6, 10, new BinaryWriter(frames), path);

            // Three frames of 8 by 6 pixels at 4 bytes per pixel give 3 * 8 * 6 * 4 = 576 bytes.
            Assert.Equal(3 * 8 * 6 * 4, frames.Length);
            // Views whose root is named Prefabs are excluded, so only the arrow created from the
            // log is checked.
            var arrow = UnityEngine.Object.FindObjectsOfType<ArrowAnnotationView>(true).Single(v => v.transform.root.name != "Prefabs");
            Assert.Equal(new Vector3(1, 2, 3), arrow.transform.localPosition);
            Assert.Equal(Color.red, arrow.gameObject.GetComponentInChildren<MeshRenderer>(true).material.color);
            // Because the bubble was deleted in the last frame, no bubble outside Prefabs may
            // remain.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SpeechBubbleAnnotationView>(true), v => v.transform.root.name != "Prefabs");
        }

        /// <summary>
        /// Every frame uses the same camera pose, projection and texture coordinates, so only the
        /// timestamp and events differ.
        /// </summary>
        static FrameRecord Frame(float milliseconds, params RecorderEvent[] events) => new FrameRecord
        {
            Timestamp = milliseconds, Events = events.ToList(), Position = new Vector3(0, 0, -1), Rotation = Quaternion.identity,
            ProjectionMatrix = Matrix4x4.Perspective(60, 4f / 3, 0.1f, 100), ImageTexCords = QuadTexcoords.Default
        };

        // ---- User settings ----

        [Fact]
        public void UserSettingsAreStoredEncryptedForEachUser()
        {
            var session = new Session { User = new User { PermaLink = new UserPermaLink("alice"), EncryptionKey = "alice-key" } };
            var store = new PlayerPrefsStringStore(new ScopePlayerPrefs());
            var storage = new SecureUserStorage(store, session, new JsonStringSerializer(), new AESStringCipher(), session);
            new UserSettingsService(session, storage).Settings.ContactsSortMode = ContactsSortMode.RecentlyCalled;

            Assert.Equal(ContactsSortMode.RecentlyCalled, new UserSettingsService(session, storage).Settings.ContactsSortMode);
            // The PlayerPrefs key is the MD5 of the CMS domain, permalink and setting name joined
            // by underscores. The stored value is ciphertext, so the property name is not visible
            // in it.
            var stored = PlayerPrefs.GetString("cms.test_alice_GENERAL_SETTINGS".ToMD5());
            Assert.DoesNotContain("ContactsSortMode", stored);
            // Once decrypted with the user's key, the JSON holds the enum as its number, 2.
            Assert.Contains("\"ContactsSortMode\":2", new AESStringCipher().Decrypt(stored, "alice-key"));

            // A value written through the raw store under permalink_key is enough for storage.Get
            // to find it by the bare key.
            store.Set("alice_Theme", new AESStringCipher().Encrypt("\"dark\"", "alice-key"));
            Assert.Equal("dark", storage.Get<string>("Theme"));

            var service = new UserSettingsService(session, storage);
            // A service created before the login change reports the new user's values: default
            // sorting and no Theme.
            session.LogIn(new User { PermaLink = new UserPermaLink("bob"), EncryptionKey = "bob-key" });
            Assert.Equal(ContactsSortMode.Name, service.Settings.ContactsSortMode);
            Assert.Null(storage.Get<string>("Theme"));
        }

        [Fact]
        public void CipherRoundTripsAndAWrongKeyGivesTheFallback()
        {
            var cipher = new AESStringCipher();
            var first = cipher.Encrypt("{\"a\":\"ü\"}", "key");
            // Encrypting the same text twice gives different output, yet each output decrypts back
            // to the original.
            Assert.NotEqual(first, cipher.Encrypt("{\"a\":\"ü\"}", "key"));
            Assert.Equal("{\"a\":\"ü\"}", cipher.Decrypt(first, "key"));

            var user = new User { PermaLink = new UserPermaLink("alice"), EncryptionKey = "old-key" };
            var session = new Session { User = user };
            var storage = new SecureUserStorage(new PlayerPrefsStringStore(new ScopePlayerPrefs()), session, new JsonStringSerializer(), cipher, session);
            storage.Set("Count", 5);
            Assert.Equal(5, storage.Get("Count", -1));
            user.EncryptionKey = "new-key";
            // After the key changes, the old value no longer decrypts, and Get returns the given
            // default instead of throwing.
            Assert.Equal(-1, storage.Get("Count", -1));
            // With a null key, storage encrypts with FALLBACK_ENCRYPTION_KEY, as the decrypt on
            // the last line confirms.
            user.EncryptionKey = null;
            storage.Set("Count", 6);
            Assert.Equal(6, storage.Get("Count", -1));
            Assert.Equal("6", cipher.Decrypt(PlayerPrefs.GetString("cms.test_alice_Count".ToMD5()), SecureUserStorage.FALLBACK_ENCRYPTION_KEY));
        }

        // ---- PlayerPrefs from other threads ----

        [Fact]
        public void PlayerPrefsCallsFromOtherThreadsRunOnTheMainTick()
        {
            var ticks = new FrameTickProvider();
            var prefs = new ScopePlayerPrefs();
            prefs.Init(ticks, Thread.CurrentThread);
            // On the thread passed to Init, calls run at once.
            Assert.Equal("none", prefs.GetString("n5", "none"));
            Assert.False(prefs.HasKey("n5"));

            var worker = Task.Run(() =>
            {
                prefs.SetString("n5", "set");
                return prefs.HasKey("n5-other") + " " + prefs.GetString("n5");
            });
            // A worker's calls block until the main thread ticks. After 200 ms the worker is still
            // waiting and nothing has been written yet.
            Assert.False(worker.Wait(200));
            Assert.False(PlayerPrefs.HasKey("n5"));
            // Pumps up to 200 frames, sleeping 5 ms between them, until the queued calls have run.
            for (int i = 0; i < 200 && !worker.IsCompleted; i++)
            {
                ticks.MoveToNextFrame();
                Thread.Sleep(5);
            }
            // The missing key reads as False, and the value the worker itself set is visible to
            // its next call.
            Assert.Equal("False set", worker.Result);
            Assert.Equal("set", PlayerPrefs.GetString("n5"));
            Assert.True(prefs.HasKey("n5"));
        }

        // ---- Versions ----

        [Fact]
        public void VersionsParseCompareAndCheckCompatibility()
        {
            var v = new Scope.RemoteAR.Version("WorkLink 2.12.72.3-beta");
            // The text before the numbers is kept, and the decoration follows the dash.
            Assert.Equal((2, 12, 72, 3, "beta"), (v.Major, v.Minor, v.Maintenance, v.Revision, v.Decoration));
            Assert.Equal(new System.Version(2, 12, 72, 3), v.ToSystemVersion());
            // ToString keeps the prefix and decoration but leaves out the revision.
            Assert.Equal("WorkLink 2.12.72-beta", v.ToString());
            Assert.True(v.IsCompatibleWith(Scope.RemoteAR.Version.Current));
            // A different minor version is incompatible, while "2.12.1" compares as equal, so
            // comparison looks only at major and minor.
            Assert.False(v.IsCompatibleWith(new Scope.RemoteAR.Version("2.13.0")));
            Assert.Equal(0, v.CompareTo("2.12.1"));
            // Fewer than three numeric parts throw FormatException.
            Assert.Throws<FormatException>(() => new Scope.RemoteAR.Version("2.12"));
            // Set membership holds even though the revision differs and there is no decoration.
            Assert.Contains(new Scope.RemoteAR.Version(2, 12, 72, 1), new HashSet<Scope.RemoteAR.Version> { v });

            // 1.6.5 passes the compatibility check and 1.6.4 fails it.
            Assert.True(Scope.Version.IsCompatible(new Scope.Version("1.6.5")));
            Assert.False(Scope.Version.IsCompatible(new Scope.Version("1.6.4")));
            Assert.True(new Scope.BundleLoader.SerializationVersion() < Scope.BundleLoader.SerializationVersion.Current);
            // A null string prints as 0.0.0-unversioned.
            Assert.Equal("0.0.0-unversioned", new Scope.Version(null).ToString());
        }

        [Theory]
        [InlineData("1.10.0", "1.9.9", 1, 1)]
        [InlineData("1.2.3-beta", "1.2.3", 0, 0)]
        [InlineData("2.0.0", "10.0.0", -1, -1)]
        [InlineData("1.2.10", "1.2.9", 1, 0)]
        public void VersionsOrderByNumberNotText(string a, string b, int sign, int appSign)
        {
            // Parts compare as numbers: 1.10.0 is above 1.9.9, and 2.0.0 is below 10.0.0. A
            // "-beta" decoration does not affect order. 1.2.10 is above 1.2.9 here but ties in the
            // app-version check.
            Assert.Equal(sign, Math.Sign(new Scope.Version(a).CompareTo(new Scope.Version(b))));
            Assert.Equal(sign > 0, new Scope.Version(a) > new Scope.Version(b));
            Assert.Equal(sign == 0, new Scope.Version(a) == new Scope.Version(b));
            // The app version orders by major and minor only.
            Assert.Equal(appSign, Math.Sign(new Scope.RemoteAR.Version(a).CompareTo(b)));
        }

        // ---- doubles ----

        class Events : IEventRaiser<UdpKitEvent>, IEventRaiser<ApplicationEvent>
        {
            /// <summary>
            /// Discards every event. The UDP reader test passes it for both event channels.
            /// </summary>
            public static readonly Events None = new Events();
            public void Raise(UdpKitEvent evt) { }
            public void Raise(ApplicationEvent evt) { }
        }

        class UserSession : IUserSession
        {
            /// <summary>
            /// Only exposes the given token, which is all CreateForCaller reads in these tests.
            /// </summary>
            public UserSession(IProtocolToken token) { Token = token; }
            public IProtocolToken Token { get; }
        }

        /// <summary>
        /// The signed-in user, the CMS the app talks to and the authentication service, as the caller hands them in.
        /// </summary>
        class Session : IAuthenticationService, IUserProvider, ICMSConfiguration
        {
            public IUser User { get; set; }
            /// <summary>
            /// The status is derived from User alone: None when no user is set, otherwise Full.
            /// </summary>
            public LoginStatus LoginStatus => User == null ? LoginStatus.None : LoginStatus.Full;
            public event EventHandler OnLoginStatusChanged;
            /// <summary>
            /// Sets the user before raising the event, so handlers already see the new user.
            /// </summary>
            public void LogIn(IUser user) { User = user; OnLoginStatusChanged?.Invoke(this, EventArgs.Empty); }
            /// <summary>
            /// This fixed domain is the prefix of the PlayerPrefs keys the settings tests hash.
            /// </summary>
            public string CMSDomain => "cms.test";
            public string PrivateServer { get; set; }
            public event Action<string> VerifySSOLoginCapability;
            public void SetCMSURL() { }
            public event EventHandler UnAgreedToEulaChanged;
            /// <summary>
            /// Authentication calls these tests do not make throw NotSupportedException. The
            /// remaining queries return fixed values.
            /// </summary>
            public Task<(CredentialAuthenticationType, ICredentialAuthenticationCompletion)> StartCredentialAuthentication(string email) => throw new NotSupportedException();
            public Task<bool> Authenticate(IAuthenticationStrategy authenticationStrategy) => throw new NotSupportedException();
            public Task<bool> AuthenticateAsDemoUser() => throw new NotSupportedException();
            public Task<bool> AuthenticateAsServerlessUser(string username) => throw new NotSupportedException();
            public Task<bool> AuthenticateWithToken(string token) => throw new NotSupportedException();
            public Task<bool> AuthenticateWithPublicCatalogId(string catalogId) => throw new NotSupportedException();
            public void Logout() => throw new NotSupportedException();
            public Eula UnAgreedToEula => null;
            public Task AgreeToEula(Eula eula) => throw new NotSupportedException();
            public Task RequestPasswordReset(string username) => throw new NotSupportedException();
            public ILicenseData LicenseData => null;
            /// <summary>
            /// Always grants application permissions, whichever company is asked about.
            /// </summary>
            public bool DoesCompanyHaveApplicationPermissions(ICompany company) => true;
            public string LastUsername => null;
            public bool IsCurrentUser(UserPermaLink permaLink) => throw new NotSupportedException();
            public bool CanDemoAuthenticate => false;
            public bool CanAuthenticateWithCachedUser => false;
            public bool HasCachedServerlessUser => false;
        }
    }
}
