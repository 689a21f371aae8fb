// Stand-in for the report relay (https://reports.example/api/report), where the app's report
// dialog (HttpReportTransport) posts a crash, bug or feedback report. A small HTTP server on
// 127.0.0.1: it takes the POST of one JSON report (Content-Type application/json, at most
// 64 KiB, schemaVersion 1 and a signature, as ReportBuilder writes it, the shortened form
// included), stores it as <reference>.json in the store folder and answers
// {"accepted": true, "referenceId": "..."}, the shape HttpReportTransport.ParseResponse reads.
// The reference is computed from the report: the kind's initial, the report's signature and
// a hash of the report, so the same report gets the same reference.
// Usage: report-relay --port N [--store DIR]. It prints "listening on <url>" once it listens.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportRelayStandIn
{
    internal static class Program
    {
        public const string Path = "/api/report";
        public const int MaxBytes = 65536;

        private static int Main(string[] args)
        {
            int port = int.Parse(Option(args, "--port") ?? "8086");
            string store = System.IO.Path.GetFullPath(Option(args, "--store") ?? "reports");
            Directory.CreateDirectory(store);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.Out.WriteLine("listening on http://127.0.0.1:" + port + Path);
            Console.Out.Flush();
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, store);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    try { Answer(context.Response, 500, Refusal("the report could not be stored")); } catch (Exception) { }
                }
            }
            return 0;
        }

        private static void Handle(HttpListenerContext context, string store)
        {
            HttpListenerRequest request = context.Request;
            if (request.Url.AbsolutePath != Path)
            {
                Answer(context.Response, 404, Refusal("no such endpoint"));
                return;
            }
            if (request.HttpMethod != "POST")
            {
                Answer(context.Response, 405, Refusal("reports are POSTed"));
                return;
            }
            if (request.ContentType == null || !request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                Answer(context.Response, 415, Refusal("a report is application/json"));
                return;
            }
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                bytes = buffer.ToArray();
            }
            if (bytes.Length > MaxBytes)
            {
                Answer(context.Response, 413, Refusal("the report is larger than 64 KiB"));
                return;
            }
            JObject report;
            try
            {
                report = JObject.Parse(new UTF8Encoding(false, true).GetString(bytes));
            }
            catch (Exception)
            {
                Answer(context.Response, 400, Refusal("the report is not a JSON object"));
                return;
            }
            string signature = (string)report["signature"];
            if ((int?)report["schemaVersion"] != 1 || string.IsNullOrEmpty(signature))
            {
                Answer(context.Response, 400, Refusal("the report lacks schemaVersion 1 or its signature"));
                return;
            }

            string reference = Reference((string)report["kind"], signature, bytes);
            File.WriteAllBytes(System.IO.Path.Combine(store, reference + ".json"), bytes);
            Console.Out.WriteLine("stored " + reference);
            Console.Out.Flush();
            Answer(context.Response, 200, new JObject { { "accepted", true }, { "referenceId", reference } });
        }

        /// <summary>"C-", "B-", "F-" (or "R-" for a shortened report without a kind), then the
        /// signature's first eight characters and the first eight hex digits of the report's SHA-256.</summary>
        internal static string Reference(string kind, string signature, byte[] report)
        {
            string initial = string.IsNullOrEmpty(kind) ? "R" : kind.Substring(0, 1).ToUpperInvariant();
            string sign = new string(Array.FindAll(signature.ToCharArray(), char.IsLetterOrDigit));
            if (sign.Length > 8) sign = sign.Substring(0, 8);
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(report);
                return initial + "-" + sign + "-" + BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private static JObject Refusal(string reason)
        {
            return new JObject { { "accepted", false }, { "error", reason } };
        }

        private static void Answer(HttpListenerResponse response, int status, JObject body)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        private static string Option(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }
    }
}
