// Stand-in, not the real services: the outside servers that CyneRex.OpenMetrics talks to - the Amplitude
// HTTP API (POST .../2/httpapi), an IdP token endpoint (POST .../token, issues real JWTs with an expiry)
// and an OTLP/HTTP metrics receiver (POST .../v1/metrics). Listens on 127.0.0.1 only, prints and records
// what it receives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public sealed class MetricsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly SymmetricSecurityKey _signingKey = new SymmetricSecurityKey(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray());
        private readonly Action<string> _print;

        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public int TokenLifetimeSeconds = 300;
        public HttpStatusCode AmplitudeStatus = HttpStatusCode.OK;

        public MetricsServer(int port, Action<string> print = null)
        {
            _print = print ?? (_ => { });
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Loop);
        }

        public string BaseAddress { get; }

        public static void Main(string[] args)
        {
            var server = new MetricsServer(args.Length > 0 ? int.Parse(args[0]) : 5080, Console.WriteLine);
            Console.WriteLine("metrics stand-in listening on " + server.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch { return; }
                try { Handle(context); }
                catch (Exception e) { Record("error: " + e.Message); context.Response.StatusCode = 500; context.Response.Close(); }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            var path = context.Request.Url.AbsolutePath;
            var status = HttpStatusCode.OK;
            var reply = "{}";
            if (path.EndsWith("/2/httpapi"))
            {
                var json = JObject.Parse(Encoding.UTF8.GetString(body.ToArray()));
                foreach (var e in json["events"])
                    Record($"amplitude: event {e["event_type"]} user_id={e["user_id"]} insert_id={e["insert_id"]} properties={e["event_properties"]?.ToString(Formatting.None)}");
                status = AmplitudeStatus;
                reply = "{\"code\":" + (int)status + "}";
            }
            else if (path.EndsWith("/token"))
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body.ToArray()));
                var now = DateTime.UtcNow;
                var token = new JwtSecurityToken("metrics-stand-in", form["client_id"], null, now, now.AddSeconds(TokenLifetimeSeconds),
                    new SigningCredentials(_signingKey, SecurityAlgorithms.HmacSha256));
                Record($"idp: token for {form["client_id"]} ({form["grant_type"]}) valid to {token.ValidTo:o}");
                reply = JsonConvert.SerializeObject(new { access_token = new JwtSecurityTokenHandler().WriteToken(token), token_type = "Bearer", expires_in = TokenLifetimeSeconds });
            }
            else if (path.EndsWith("/v1/metrics"))
            {
                var names = from resource in Fields(body.ToArray(), 1) from scope in Fields(resource, 2)
                            from metric in Fields(scope, 2) from name in Fields(metric, 1) select Encoding.UTF8.GetString(name);
                Record($"otlp: Authorization={context.Request.Headers["Authorization"]} metrics={string.Join(",", names.Distinct())}");
            }
            else
                status = HttpStatusCode.NotFound;

            var data = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private void Record(string line)
        {
            Received.Enqueue(line);
            _print(line);
        }

        // Length-delimited fields with the given number of one protobuf message.
        private static IEnumerable<byte[]> Fields(byte[] message, int number)
        {
            var i = 0;
            while (i < message.Length)
            {
                var key = ReadVarint(message, ref i);
                switch (key & 7)
                {
                    case 0: ReadVarint(message, ref i); break;
                    case 1: i += 8; break;
                    case 5: i += 4; break;
                    case 2:
                        var length = (int)ReadVarint(message, ref i);
                        if ((int)(key >> 3) == number)
                            yield return message.Skip(i).Take(length).ToArray();
                        i += length;
                        break;
                    default: yield break;
                }
            }
        }

        private static ulong ReadVarint(byte[] data, ref int i)
        {
            ulong value = 0;
            for (var shift = 0; i < data.Length; shift += 7)
            {
                var b = data[i++];
                value |= (ulong)(b & 0x7f) << shift;
                if (b < 0x80)
                    break;
            }
            return value;
        }

        public void Dispose() => _listener.Close();
    }
}
