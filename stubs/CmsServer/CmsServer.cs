// Stand-in for the app's content server (CMS) and its error-report service: the REST paths the client's
// request classes call (sign-in, scenarios and content versions, file downloads, photo upload,
// work-instruction sessions and events, sequence schema, application info, licence key) and the
// error-report notice path. It serves the accounts, companies, scenarios and files of a data folder
// (cms.json plus the files it names) and keeps what is posted in memory. It issues no licence keys.
// Start: CmsServer.exe PORT DATA_FOLDER (listens on 127.0.0.1:PORT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CmsStandIn
{
    public class CmsServer : IDisposable
    {
        const int MaxFailedSignIns = 5;
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        readonly string folder;
        readonly JObject data;
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly Dictionary<string, JObject> tokens = new Dictionary<string, JObject>();
        readonly Dictionary<string, int> failedSignIns = new Dictionary<string, int>();
        readonly Dictionary<string, int> downloads = new Dictionary<string, int>();
        readonly Dictionary<int, JObject> sequences = new Dictionary<int, JObject>();

        /// <summary>What clients posted: sessions, session events, photos (id to bytes) and error notices.</summary>
        public readonly List<JObject> Sessions = new List<JObject>(), Events = new List<JObject>(), Notices = new List<JObject>();
        public readonly Dictionary<int, byte[]> Photos = new Dictionary<int, byte[]>();
        public string Url { get; }

        public CmsServer(int port, string dataFolder)
        {
            folder = dataFolder;
            data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "cms.json")));
            foreach (JObject u in Items("users").Where(u => u["auth_token"] != null)) tokens[(string)u["auth_token"]] = u;
            Url = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Url + "/");
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: CmsServer PORT DATA_FOLDER");
                return 2;
            }
            using (var server = new CmsServer(port, args[1]).Start())
            {
                Console.WriteLine($"CMS stand-in listening on {server.Url}");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public CmsServer Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    _ = Task.Run(() => Handle(context));
                }
            });
            return this;
        }

        public void Dispose() => listener.Close();

        IEnumerable<JObject> Items(string name) => (data[name] as JArray ?? new JArray()).Cast<JObject>();
        static JObject Err(string message, string code) => new JObject { ["error"] = message, ["error_code"] = code };

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            (int status, JToken json, byte[] raw) reply;
            try
            {
                var input = new MemoryStream();
                req.InputStream.CopyTo(input);
                lock (gate) reply = Route(req, input.ToArray());
            }
            catch (JsonException e) { reply = (400, Err("Bad request: " + e.Message, "400"), null); }
            catch (Exception e) { reply = (500, Err(e.Message, "500"), null); }
            Console.WriteLine($"{req.HttpMethod} {req.Url.AbsolutePath} -> {reply.status}");
            HttpListenerResponse res = context.Response;
            byte[] bytes = reply.raw ?? Encoding.UTF8.GetBytes(reply.json.ToString(Formatting.None));
            res.StatusCode = reply.status;
            res.ContentType = reply.raw != null ? "application/octet-stream" : "application/json";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }

        (int, JToken, byte[]) Route(HttpListenerRequest req, byte[] input)
        {
            string path = req.Url.AbsolutePath, method = req.HttpMethod, rawQuery = req.RawUrl.Contains("?") ? req.RawUrl.Substring(req.RawUrl.IndexOf('?') + 1) : "";
            ILookup<string, string> query = rawQuery.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .ToLookup(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "");
            JObject Body() => input.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(input));
            string baseUrl = "http://" + req.Url.Authority;

            if (method == "POST" && path == "/api/v2/users/sign_in.json") return SignIn(Body());
            Match m = Regex.Match(path, @"^/api/v3/projects/([^/]+)/notices$");
            if (method == "POST" && m.Success) return Notice(m.Groups[1].Value, query["key"].FirstOrDefault(), Body(), baseUrl);

            string header = req.Headers["Authorization"];
            string token = header != null && header.StartsWith("Bearer ") ? header.Substring(7) : query["user_token"].FirstOrDefault();
            if (token == null || !tokens.TryGetValue(token, out JObject user)) return (401, Err("You need to sign in first", "401"), null);

            if (path == "/api/v2/license_key.lic") return (403, Err("This server issues no licence keys", "403"), null);
            if (path == "/api/v2/application_info.json") return (200, data["application_info"] ?? new JObject(), null);
            if (path == "/api/v2/scenarios.json") return ScenarioList(user, query["company_id"].FirstOrDefault(), baseUrl);
            if (path.StartsWith("/files/")) return Download(user, Uri.UnescapeDataString(path.Substring(7)));
            if (method == "POST" && path == "/api/v2/photos/") return Photo(user, query["company"].FirstOrDefault(), req.ContentType, input);
            if ((m = Regex.Match(path, @"^/api/v2/scenarios/(\d+)/versions\.json$")).Success)
            {
                JObject scenario = Items("scenarios").FirstOrDefault(s => (int)s["id"] == int.Parse(m.Groups[1].Value) && Member(user, s["company_id"]));
                return scenario == null ? (404, Err("Scenario not found", "404"), null) : (200, Versions(scenario, baseUrl), null);
            }
            if ((m = Regex.Match(path, @"^/api/v2/ar_contents/(\d+)/(\w+)\.json$")).Success)
            {
                int id = int.Parse(m.Groups[1].Value);
                if (!Items("scenarios").Any(s => Member(user, s["company_id"]) && Contents(s).Any(c => (int)c["id"] == id)))
                    return (404, Err("AR content not found", "404"), null);
                switch (m.Groups[2].Value + " " + method)
                {
                    case "work_instruction_sessions POST": return CreateSession(user, id, Body(), query);
                    case "work_instruction_sessions GET": return (200, new JArray(Sessions.Where(s => (int)s["content_id"] == id).Select(SessionSummary)), null);
                    case "work_instruction_events POST": return PostEvents(id, Body());
                    case "work_instruction_events GET":
                        string[] types = query["event_types[]"].ToArray();
                        return (200, new JArray(Events.Where(e => Same(e["session_guid"], query["session_guid"].FirstOrDefault())
                            && (types.Length == 0 || types.Contains((string)e["event_type"])))), null);
                    case "ar_content_sequence POST":
                        sequences[id] = Body();
                        return (200, new JObject { ["sequence_count"] = SequenceCount(id) }, null);
                    case "ar_content_sequence GET": return (200, new JObject { ["sequence_count"] = SequenceCount(id) }, null);
                }
            }
            return (404, Err($"No route for {method} {path}", "404"), null);
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
        static bool Same(JToken guid, string other) => string.Equals((string)guid, other, StringComparison.OrdinalIgnoreCase);
        bool Member(JObject user, JToken companyId) => (user["companies"] as JArray ?? new JArray()).Any(c => (int)c == (int)companyId);
        static IEnumerable<JObject> Contents(JObject scenario) =>
            (scenario["contents"] as JArray ?? new JArray()).Cast<JObject>().OrderByDescending(c => (int)c["version"]);
        static IEnumerable<JObject> Bundles(JObject content) => (content["bundles"] as JArray ?? new JArray()).Cast<JObject>();
        int SequenceCount(int id) => sequences.TryGetValue(id, out JObject s) ? (s["sequences"] as JArray)?.Count ?? 0 : 0;

        (int, JToken, byte[]) SignIn(JObject body)
        {
            JObject credentials = body["user"] as JObject ?? new JObject();
            if (credentials["auth_token"] != null)
                return tokens.TryGetValue((string)credentials["auth_token"], out JObject known)
                    ? (200, UserJson(known, (string)credentials["auth_token"]), null) : (401, Err("Invalid authentication token", "401"), (byte[])null);
            string name = (string)credentials["username"] ?? "";
            JObject user = Items("users").FirstOrDefault(u => string.Equals((string)u["username"], name, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)u["email"], name, StringComparison.OrdinalIgnoreCase));
            // Bad credentials go out as 422 with code 401.1: the client types a 401 status as
            // Unauthorized before it reads the sign-in's own codes.
            if (user == null) return (422, Err("Invalid username or password", "401.1"), null);
            string key = (string)user["username"];
            failedSignIns.TryGetValue(key, out int failures);
            if (failures >= MaxFailedSignIns) return (423, Err("Your account is locked", "423.1"), null);
            if ((string)user["password"] != (string)credentials["password"])
            {
                failedSignIns[key] = failures + 1;
                return (422, Err("Invalid username or password", "401.1"), null);
            }
            if (user["confirmed"]?.Value<bool>() == false) return (423, Err("Your account is not confirmed", "423.2"), null);
            failedSignIns.Remove(key);
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return (200, UserJson(user, token), null);
        }

        JObject UserJson(JObject user, string token) => new JObject
        {
            ["id"] = user["id"], ["name"] = user["name"], ["email"] = user["email"], ["username"] = user["username"], ["guest"] = false,
            ["permalink"] = user["permalink"] ?? user["username"], ["auth_token"] = token, ["eulas"] = new JArray(),
            ["companies"] = new JArray(Items("companies").Where(c => Member(user, c["id"])).Select(c => new JObject
            {
                ["id"] = c["id"], ["name"] = c["name"], ["permalink"] = c["permalink"], ["uuid"] = c["uuid"],
                ["logo_url"] = c["logo"] == null ? "" : "/files/" + Uri.EscapeDataString((string)c["logo"]),
            })),
        };

        (int, JToken, byte[]) ScenarioList(JObject user, string permalink, string baseUrl)
        {
            JObject company = Items("companies").FirstOrDefault(c => (string)c["permalink"] == permalink);
            if (company == null || !Member(user, company["id"])) return (403, Err("Not a member of this company", "403"), null);
            return (200, new JArray(Items("scenarios").Where(s => (int)s["company_id"] == (int)company["id"]).Select(s => new JObject
            {
                ["id"] = s["id"], ["company_id"] = s["company_id"], ["name"] = s["name"],
                ["version"] = Contents(s).Select(c => (int)c["version"]).FirstOrDefault(),
                ["active_work_instruction_session_count"] = Sessions.Count(x => Contents(s).Any(c => (int)c["id"] == (int)x["content_id"])),
                ["ar_contents"] = new JArray(Contents(s).Select(c => new JObject
                {
                    ["id"] = c["id"], ["version"] = c["version"], ["sdk_version"] = c["sdk_version"], ["scene_name"] = c["scene_name"],
                    ["published_at"] = c["published_at"], ["company_id"] = s["company_id"], ["session_type"] = c["session_type"] ?? 0,
                    ["download_url"] = Bundles(c).Select(b => FileUrl(baseUrl, b)).FirstOrDefault(),
                })),
            })), null);
        }

        static string FileUrl(string baseUrl, JObject bundle) => baseUrl + "/files/" + Uri.EscapeDataString((string)bundle["file"]);

        JObject Versions(JObject scenario, string baseUrl) => new JObject
        {
            ["data"] = new JArray(Contents(scenario).Select(c => new JObject
            {
                ["id"] = c["id"], ["type"] = "ar_content", ["download_url"] = Bundles(c).Select(b => FileUrl(baseUrl, b)).FirstOrDefault(),
                ["attributes"] = new JObject
                {
                    ["version"] = c["version"], ["sdk_version"] = c["sdk_version"], ["scene_name"] = c["scene_name"],
                    ["company_id"] = scenario["company_id"].ToString(), ["scenario_id"] = scenario["id"].ToString(),
                    ["created_at"] = c["published_at"], ["updated_at"] = c["published_at"], ["published_at"] = c["published_at"],
                    ["user_id"] = (c["user_id"] ?? 0).ToString(), ["unity_version"] = c["unity_version"] ?? "", ["session_type"] = c["session_type"] ?? 0,
                },
                ["relationships"] = new JObject { ["ar_bundles"] = new JArray(Bundles(c).Select(b => new JObject { ["id"] = b["id"] })) },
            })),
            ["included"] = new JArray(Contents(scenario).SelectMany(c => Bundles(c).Select(b =>
            {
                byte[] file = File.ReadAllBytes(Path.Combine(folder, (string)b["file"]));
                downloads.TryGetValue((string)b["file"], out int count);
                return new JObject
                {
                    ["id"] = b["id"], ["type"] = "ar_bundle",
                    ["attributes"] = new JObject
                    {
                        ["file_name"] = b["file"], ["file_type"] = Path.GetExtension((string)b["file"]).TrimStart('.'),
                        ["content_type"] = (string)b["file"] is string f && f.EndsWith(".zip") ? "application/zip" : "application/octet-stream",
                        ["file_size"] = file.Length, ["fingerprint"] = string.Concat(MD5.Create().ComputeHash(file).Select(x => x.ToString("x2"))),
                        ["created_at"] = c["published_at"], ["updated_at"] = c["published_at"], ["encrypted"] = b["encrypted"] ?? false,
                    },
                    ["meta"] = new JObject { ["download_count"] = count, ["download_url"] = FileUrl(baseUrl, b) },
                    ["relationships"] = new JObject { ["ar_content"] = new JObject { ["data"] = new JObject { ["id"] = c["id"] } } },
                };
            }))),
        };

        (int, JToken, byte[]) Download(JObject user, string name)
        {
            var owners = Items("companies").Where(c => (string)c["logo"] == name).Select(c => c["id"])
                .Concat(Items("scenarios").Where(s => Contents(s).SelectMany(Bundles).Any(b => (string)b["file"] == name)).Select(s => s["company_id"])).ToList();
            if (owners.Count == 0) return (404, Err("File not found", "404"), null);
            if (!owners.Any(o => Member(user, o))) return (403, Err("Not a member of this company", "403"), null);
            downloads.TryGetValue(name, out int count);
            downloads[name] = count + 1;
            return (200, null, File.ReadAllBytes(Path.Combine(folder, name)));
        }

        (int, JToken, byte[]) Photo(JObject user, string permalink, string contentType, byte[] body)
        {
            JObject company = Items("companies").FirstOrDefault(c => (string)c["permalink"] == permalink);
            if (company == null || !Member(user, company["id"])) return (403, Err("Not a member of this company", "403"), null);
            string boundary = "--" + Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            foreach (string part in Latin1.GetString(body).Split(new[] { boundary }, StringSplitOptions.None).Skip(1))
            {
                int end = part.IndexOf("\r\n\r\n");
                if (end < 0) continue;
                string headers = part.Substring(0, end);
                if (Regex.Match(headers, "(?<!file)name=\"?([^\";\r\n]*)").Groups[1].Value != "photo[image]") continue;
                string type = Regex.Match(headers, @"Content-Type:\s*([^\r\n;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
                if (type != "image/png" && type != "image/jpg" && type != "image/jpeg")
                    return (422, new JObject { ["error"] = "Photo must be a PNG or JPEG image", ["error_code"] = "422.14",
                        ["errors"] = new JObject { ["image"] = new JArray($"has an unsupported content type '{type}'") } }, null);
                string content = part.Substring(end + 4);
                int id = Photos.Count + 1;
                Photos[id] = Latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
                string file = Regex.Match(headers, "filename=\"?([^\";\r\n]*)").Groups[1].Value;
                Console.WriteLine($"stored photo {id}: {file}, {Photos[id].Length} bytes, company {permalink}, user {user["username"]}");
                return (201, new JObject { ["id"] = id, ["file_name"] = file }, null);
            }
            return (422, Err("No photo[image] part in the upload", "422.14"), null);
        }

        (int, JToken, byte[]) CreateSession(JObject user, int contentId, JObject body, ILookup<string, string> query)
        {
            JToken previous = body["previous_session_guid"];
            JObject parent = previous == null ? null : Sessions.FirstOrDefault(s => Same(s["guid"], (string)previous));
            if (previous != null && parent == null) return (404, Err("Unknown previous session", "404"), null);
            string type = query["session_type"].FirstOrDefault() ?? (string)parent?["session_type"];
            if (type == null) return (422, Err("A session type is required", "422"), null);
            string external = query["external_data"].FirstOrDefault();
            var session = new JObject
            {
                ["guid"] = Guid.NewGuid().ToString(), ["content_id"] = contentId, ["session_type"] = type, ["previous_session_guid"] = previous,
                ["external_data"] = external == null ? null : JObject.Parse(external), ["user"] = user["permalink"] ?? user["username"],
                ["created_at"] = DateTime.UtcNow,
            };
            Sessions.Add(session);
            return (201, new JObject { ["session_guid"] = session["guid"] }, null);
        }

        JObject SessionSummary(JObject session)
        {
            var events = Events.Where(e => Same(e["session_guid"], (string)session["guid"])).ToList();
            JObject last = events.LastOrDefault(), step = events.LastOrDefault(e => (string)e["event_type"] == "view_step");
            return new JObject
            {
                ["guid"] = session["guid"], ["last_user"] = last?["user_permalink"] ?? session["user"],
                ["last_accessed_date"] = last?["recorded_at"] ?? session["created_at"], ["last_accessed_step"] = step?["step_identifier"] ?? 0,
            };
        }

        (int, JToken, byte[]) PostEvents(int contentId, JObject body)
        {
            var events = (body["events"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (events.Count == 0) return (422, Err("No events given", "422"), null);
            JObject stray = events.FirstOrDefault(e => !Sessions.Any(s => (int)s["content_id"] == contentId && Same(s["guid"], (string)e["session_guid"])));
            if (stray != null) return (422, Err($"Unknown session {stray["session_guid"]} for this AR content", "422"), null);
            Events.AddRange(events);
            return (201, new JObject { ["session_guid"] = events[0]["session_guid"], ["events_created"] = events.Count }, null);
        }

        (int, JToken, byte[]) Notice(string project, string key, JObject notice, string baseUrl)
        {
            var projects = Items("report_projects").ToList();
            if (projects.Count > 0 && !projects.Any(p => (string)p["id"] == project && (string)p["key"] == key))
                return (403, Err("Unknown project or key", "403"), null);
            Notices.Add(notice);
            JToken error = notice["errors"]?.FirstOrDefault();
            Console.WriteLine($"notice {Notices.Count} for project {project}: {error?["type"]}: {error?["message"]}");
            return (201, new JObject { ["id"] = Notices.Count.ToString(), ["url"] = $"{baseUrl}/notices/{Notices.Count}" }, null);
        }
    }
}
