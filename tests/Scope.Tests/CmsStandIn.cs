using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CmsStandIn;
using Newtonsoft.Json.Linq;

namespace Scope.Tests
{
    /// <summary>Starts the CMS stand-in in-process on a free loopback port, on a data folder made here:
    /// two users of one company (with a logo image; bob has no email), two scenarios, the first with two versions of a bundle.</summary>
    static class CmsStandIn
    {
        /// <summary>
        /// Start writes these bytes as the company logo, and they are public so a test can compare
        /// them with what the server returns.
        /// </summary>
        public static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        public static CmsServer Start(string folder)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "logo.png"), Png);
            // The bundle's content comes from a new Guid (16 bytes), so it differs on every run.
            File.WriteAllBytes(Path.Combine(folder, "pump.bundle"), Guid.NewGuid().ToByteArray());
            // The version sets both sdk_version and the month digit of published_at. For example,
            // version 2 gives "2.2" and month 02. The single bundle's id is id * 10, so content
            // 101 gets bundle 1010.
            JObject Content(int id, int version) => new JObject { ["id"] = id, ["version"] = version, ["sdk_version"] = "2." + version,
                ["scene_name"] = "pump", ["published_at"] = $"2024-0{version}-01T09:00:00Z", ["bundles"] = new JArray(new JObject { ["id"] = id * 10, ["file"] = "pump.bundle" }) };
            // The password, display name and permalink are all derived from the name, and every
            // user belongs to company 1.
            JObject User(int id, string name, string email) => new JObject { ["id"] = id, ["username"] = name, ["password"] = name + "-secret", ["name"] = name,
                ["email"] = email, ["permalink"] = name + "-link", ["companies"] = new JArray(1) };
            // The second scenario has an empty contents array.
            File.WriteAllText(Path.Combine(folder, "cms.json"), new JObject
            {
                ["companies"] = new JArray(new JObject { ["id"] = 1, ["name"] = "Acme & Co", ["permalink"] = "acme&co", ["uuid"] = Guid.NewGuid(), ["logo"] = "logo.png" }),
                ["users"] = new JArray(User(1, "ann", "ann@acme.test"), User(2, "bob", null)),
                ["scenarios"] = new JArray(
                    new JObject { ["id"] = 10, ["company_id"] = 1, ["name"] = "Pump service", ["contents"] = new JArray(Content(100, 1), Content(101, 2)) },
                    new JObject { ["id"] = 11, ["company_id"] = 1, ["name"] = "Valve check", ["contents"] = new JArray() }),
                ["application_info"] = new JObject { ["version"] = "3.4.0", ["download_url"] = "https://downloads.invalid/app" },
                ["report_projects"] = new JArray(new JObject { ["id"] = "7", ["key"] = "report-key" }),
            }.ToString());
            return new CmsServer(FreePort(), folder).Start();
        }

        /// <summary>
        /// Binding to port 0 makes the OS choose a free port. Stop releases it again so the server
        /// can bind that number.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A loopback HTTP/1.0 responder giving the given replies in turn ("STATUS BODY"; "STATUS- BODY" sends no
        /// response headers), for error cases the stand-in has no reason to produce. Returns its base URL.</summary>
        public static string Responder(params string[] replies)
        {
            // The listener is bound before this method returns, so the URL is usable at once and
            // early connections queue until the task accepts them.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(async () =>
            {
                // Each reply serves exactly one connection, in order. After the last one the
                // listener stops and further connections are refused.
                foreach (string reply in replies)
                    using (TcpClient client = await listener.AcceptTcpClientAsync())
                    using (NetworkStream stream = client.GetStream())
                    {
                        string request = "";
                        var buffer = new byte[8192];
                        while (!request.Contains("\r\n\r\n")) request += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                        var length = Regex.Match(request, @"Content-Length: (\d+)", RegexOptions.IgnoreCase);
                        // The body bytes still unread are Content-Length minus whatever arrived
                        // after the 4-character header terminator. For example, Content-Length 10
                        // with 3 body bytes already read leaves 7 to drain before replying.
                        for (int left = (length.Success ? int.Parse(length.Groups[1].Value) : 0) - (request.Length - request.IndexOf("\r\n\r\n") - 4); left > 0;)
                            left -= stream.Read(buffer, 0, buffer.Length);
                        // Splitting only at the first space lets the body contain spaces. For
                        // example, "500- not found" gives status 500, body "not found", and no
                        // Server header.
                        string[] parts = reply.Split(new[] { ' ' }, 2);
                        string body = parts[1], status = parts[0].TrimEnd('-');
                        // Content-Length counts UTF-8 bytes rather than characters, so non-ASCII
                        // bodies are framed correctly.
                        byte[] bytes = Encoding.UTF8.GetBytes($"HTTP/1.0 {status} Reply\r\n{(parts[0].EndsWith("-") ? "" : "Server: responder\r\n")}Content-Length: {Encoding.UTF8.GetByteCount(body)}\r\n\r\n{body}");
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    }
                listener.Stop();
            });
            // The base URL has no trailing slash.
            return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        }
    }
}
