// Stand-in for the DM server: serves <prefix>rest/v1/ the way DM.API calls it, in memory.
// Sessions with an XSRF token, document definitions and key definitions from a data file, and
// documents with their revisions, line items and files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace DMServer
{
    public sealed class DmServer : IDisposable
    {
        private sealed class Revision
        {
            internal Dictionary<string, object> Document;
            internal object LineItems;
            internal byte[] File;
            internal string Extension;
        }

        private sealed class Reply
        {
            internal int Status;
            internal object Body;

            internal Reply(int status, object body)
            {
                Status = status;
                Body = body;
            }
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private readonly HttpListener _listener = new HttpListener();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private readonly string _restPath;
        private readonly string _user;
        private readonly string _password;
        private readonly List<Dictionary<string, object>> _definitions;
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<long, List<Revision>> _documents = new Dictionary<long, List<Revision>>();
        private long _lastId;

        public string Version { get; set; } = "3.0.0";

        public DmServer(string prefix, string user, string password, string definitionsJson)
        {
            prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _listener.Prefixes.Add(prefix);
            _restPath = new Uri(prefix).AbsolutePath + "rest/v1/";
            _user = user;
            _password = password;
            _definitions = ((object[])_json.DeserializeObject(definitionsJson)).Cast<Dictionary<string, object>>().ToList();
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Where a file of a document's revision is kept: its bytes and extension, or null.
        /// </summary>
        public Tuple<byte[], string> FileOf(long id, int revision)
        {
            lock (_documents)
            {
                var stored = Find(id, revision);
                return stored?.File == null ? null : Tuple.Create(stored.File, stored.Extension);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                lock (_documents)
                    reply = Route(context.Request, context.Response);
            }
            catch (Exception e)
            {
                reply = Error(500, e.Message);
            }
            var response = context.Response;
            response.StatusCode = reply.Status;
            if (reply.Body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(_json.Serialize(reply.Body));
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        private Reply Route(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith(_restPath))
                return Error(404, "Not found: " + path);
            var segments = path.Substring(_restPath.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            var method = request.HttpMethod;
            var content = new MemoryStream();
            request.InputStream.CopyTo(content);
            var body = content.ToArray();

            if (segments[0] == "sessions" && method == "POST")
                return Login(Encoding.UTF8.GetString(body), response);

            var sessionCookie = request.Cookies["JSESSIONID"];
            string xsrfToken;
            if (sessionCookie == null || !_sessions.TryGetValue(sessionCookie.Value, out xsrfToken))
                return Error(401, "Not logged in");
            if (method != "GET" && request.Headers["X-XSRF-TOKEN"] != xsrfToken)
                return Error(403, "Missing or wrong XSRF token");

            var current = request.QueryString["current"] == "true";
            switch (method + " " + segments[0] + "/" + segments.Length)
            {
                case "DELETE sessions/1":
                    _sessions.Remove(sessionCookie.Value);
                    return new Reply(204, null);
                case "GET system-info/1":
                    return new Reply(200, new Dictionary<string, object> { { "version", Version } });
                case "GET key-defs/1":
                    return new Reply(200, _definitions.SelectMany(KeyDefinitions).GroupBy(k => k["name"]).Select(g => g.First()).ToList());
                case "GET document-defs/2":
                    var definition = Definition(segments[1]);
                    return definition == null ? Error(404, "No document definition " + segments[1]) : new Reply(200, definition);
                case "POST documents/1":
                    return Store(request, body, null);
                case "PUT documents/3":
                    return segments[1] == "by-id" ? Store(request, body, long.Parse(segments[2])) : Error(404, "Not found: " + path);
                case "GET documents/3":
                    return Revisions(segments[1] == "by-id" ? ById(segments[2]) : segments[1] == "by-cuk" ? ByCuk(segments[2]) : null, current);
                case "GET documents/4":
                case "GET documents/5":
                    var stored = segments[1] == "by-id" ? Find(long.Parse(segments[2]), int.Parse(segments[3])) : null;
                    if (stored == null || (segments.Length == 5 && segments[4] != "line-items"))
                        return Error(404, "No such document revision");
                    return new Reply(200, segments.Length == 4 ? stored.Document : stored.LineItems);
                default:
                    return Error(404, "Not found: " + method + " " + path);
            }
        }

        private Reply Login(string body, HttpListenerResponse response)
        {
            var credentials = (Dictionary<string, object>)_json.DeserializeObject(body);
            if (credentials == null || !Equals(credentials["username"], _user) || !Equals(credentials["password"], _password))
                return Error(401, "Wrong credentials");
            var session = Guid.NewGuid().ToString("N");
            var token = Guid.NewGuid().ToString("N");
            _sessions[session] = token;
            response.AppendHeader("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
            response.AppendHeader("Set-Cookie", "DM-XSRF-TOKEN=" + token + "; Path=/");
            return new Reply(200, null);
        }

        /// <summary>
        /// Creates a document (id null) or stores a new revision of it; the document comes as JSON
        /// or as the multipart form with the document part and the file.
        /// </summary>
        private Reply Store(HttpListenerRequest request, byte[] body, long? id)
        {
            byte[] file = null;
            string extension = null;
            var json = Encoding.UTF8.GetString(body);
            if (request.ContentType != null && request.ContentType.StartsWith("multipart/"))
            {
                var parts = Multipart(Latin1.GetString(body));
                json = parts.ContainsKey("document") ? Encoding.UTF8.GetString(Latin1.GetBytes(parts["document"].Item2)) : null;
                if (parts.ContainsKey("file"))
                {
                    file = Latin1.GetBytes(parts["file"].Item2);
                    extension = Path.GetExtension(parts["file"].Item1).TrimStart('.');
                }
            }
            var document = json == null ? null : _json.DeserializeObject(json) as Dictionary<string, object>;
            if (document == null)
                return Error(400, "No document");
            var definition = Definition(document.Get("documentDef") as string);
            if (definition == null)
                return Error(400, "Unknown document definition " + document.Get("documentDef"));
            var bound = KeyDefinitions(definition).ToDictionary(k => (string)k["name"], k => (string)k["cardinality"]);
            var keys = document.Get("keys") as Dictionary<string, object> ?? new Dictionary<string, object>();
            var lineItems = (document.Get("lineItems") as object[] ?? new object[0]).Cast<Dictionary<string, object>>().ToList();
            var unbound = keys.Keys.Where(k => bound.Get(k) != "SINGLE").Concat(lineItems.SelectMany(l => l.Keys).Where(k => bound.Get(k) != "MULTIPLE")).FirstOrDefault();
            if (unbound != null)
                return Error(400, "Key " + unbound + " is not bound to " + definition["name"]);
            var cuk = document.Get("customerUniqueKey") as string;
            var owner = cuk == null ? null : ByCuk(cuk);
            if (owner != null && (id == null || owner != _documents.Get(id.Value)))
                return Error(472, "Customer unique key " + cuk + " is used by another document");

            List<Revision> revisions;
            if (id == null)
            {
                id = ++_lastId;
                _documents[id.Value] = revisions = new List<Revision>();
            }
            else
            {
                if (!_documents.TryGetValue(id.Value, out revisions))
                    return Error(404, "No document " + id);
                var properties = document.Get("properties") as Dictionary<string, object>;
                if (properties == null || Convert.ToInt32(properties.Get("revision")) != revisions.Count)
                    return Error(471, "Revision is out of date");
                if (file == null)
                {
                    file = revisions.Last().File;
                    extension = revisions.Last().Extension;
                }
            }
            var key = new Dictionary<string, object> { { "id", id.Value }, { "revision", revisions.Count + 1 } };
            revisions.Add(new Revision
            {
                Document = new Dictionary<string, object>
                {
                    { "documentDef", definition["name"] }, { "keys", keys }, { "customerUniqueKey", cuk }, { "properties", key }
                },
                LineItems = lineItems,
                File = file,
                Extension = extension
            });
            return new Reply(revisions.Count == 1 ? 201 : 200, key);
        }

        /// <summary>
        /// The parts of a multipart body by name: each part's file name and content, as Latin-1
        /// text so that a file's bytes come back unchanged.
        /// </summary>
        private static Dictionary<string, Tuple<string, string>> Multipart(string body)
        {
            var parts = new Dictionary<string, Tuple<string, string>>();
            var boundary = body.Substring(0, body.IndexOf("\r\n", StringComparison.Ordinal));
            foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.RemoveEmptyEntries))
            {
                var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0)
                    continue;
                var headers = part.Substring(0, headerEnd);
                var name = Attribute(headers, "name");
                if (name != null)
                    parts[name] = Tuple.Create(Attribute(headers, "filename"), part.Substring(headerEnd + 4, part.Length - headerEnd - 6));
            }
            return parts;
        }

        private static string Attribute(string headers, string name)
        {
            var start = headers.IndexOf("; " + name + "=\"", StringComparison.Ordinal);
            if (start < 0)
                return null;
            start += name.Length + 4;
            return headers.Substring(start, headers.IndexOf('"', start) - start);
        }

        private Reply Revisions(List<Revision> revisions, bool current)
        {
            if (revisions == null)
                return Error(404, "No such document");
            return new Reply(200, (current ? revisions.Skip(revisions.Count - 1) : revisions).Select(r => r.Document).ToList());
        }

        private List<Revision> ById(string id)
        {
            List<Revision> revisions;
            long value;
            return long.TryParse(id, out value) && _documents.TryGetValue(value, out revisions) ? revisions : null;
        }

        private List<Revision> ByCuk(string cuk)
        {
            return _documents.Values.FirstOrDefault(r => Equals(r.Last().Document["customerUniqueKey"], cuk));
        }

        private Revision Find(long id, int revision)
        {
            List<Revision> revisions;
            return _documents.TryGetValue(id, out revisions) && revision >= 1 && revision <= revisions.Count ? revisions[revision - 1] : null;
        }

        private Dictionary<string, object> Definition(string name)
        {
            return _definitions.FirstOrDefault(d => Equals(d["name"], name));
        }

        private static IEnumerable<Dictionary<string, object>> KeyDefinitions(Dictionary<string, object> definition)
        {
            return ((object[])definition["keyDefinitions"]).Cast<Dictionary<string, object>>();
        }

        private static Reply Error(int status, string message)
        {
            return new Reply(status, new Dictionary<string, object> { { "errorCode", status }, { "message", message } });
        }
    }

    internal static class DictionaryExtensions
    {
        internal static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
