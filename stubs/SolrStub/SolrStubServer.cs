// Stand-in for the search server (not the real one): HTTP front of the in-memory stand-in. Serves
// <any path>/<core>/update (XML body), <any path>/<core>/select (form-encoded body) and
// <any path>/<core>/admin/ping on 127.0.0.1, POST only as the client sends them; another method gets
// 405, an unknown core or page 404, a bad request 400, all with an XML error body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace SolrStub
{
    public class SolrStubServer : IDisposable
    {
        private readonly Dictionary<string, SolrCore> _cores = new Dictionary<string, SolrCore>(StringComparer.Ordinal);
        private HttpListener _listener;
        private Thread _thread;

        /// <summary>Cores to serve; none given means AllVersions and LatestVersion.</summary>
        public SolrStubServer(params string[] coreNames)
        {
            if (coreNames == null || coreNames.Length == 0)
                coreNames = new[] { "AllVersions", "LatestVersion" };
            foreach (string coreName in coreNames)
                _cores[coreName] = new SolrCore();
        }

        public int Port { get; private set; }

        /// <summary>Base URL to give the client settings, e.g. http://127.0.0.1:8983/solr/ (the core name is appended).</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port + "/solr/";

        public IEnumerable<string> CoreNames => _cores.Keys;

        /// <summary>A port that was free a moment ago on 127.0.0.1.</summary>
        public static int FindFreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start(int port)
        {
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "SolrStub" };
            _thread.Start();
        }

        public void Stop()
        {
            HttpListener listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Stop();
                listener.Close();
            }
            _thread?.Join(2000);
            _thread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            HttpListener listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                string body0;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body0 = reader.ReadToEnd();
                body = Route(context.Request, body0, out status);
            }
            catch (SolrStubException ex)
            {
                status = ex.Status;
                body = ErrorXml(ex.Message, ex.Status);
            }
            catch (Exception ex)
            {
                status = 500;
                body = ErrorXml(ex.Message, 500);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                // Every answer is labeled XML here; the server picks the response format from the
                // wt parameter.
                context.Response.ContentType = "application/xml; charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // client went away
            }
        }

        private string Route(HttpListenerRequest request, string body, out int status)
        {
            status = 200;
            string[] segments = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            int n = segments.Length;
            string page, coreName;
            if (n >= 3 && segments[n - 2] == "admin")
            {
                page = "admin/" + segments[n - 1];
                coreName = segments[n - 3];
            }
            else if (n >= 2)
            {
                page = segments[n - 1];
                coreName = segments[n - 2];
            }
            else
            {
                throw new SolrStubException(404, "Not found: " + request.Url.AbsolutePath);
            }

            SolrCore core;
            if (!_cores.TryGetValue(coreName, out core))
                throw new SolrStubException(404, "No such core: " + coreName);

            // The server also answers GET on these handlers; here every other method gets 405.
            if (request.HttpMethod != "POST")
                throw new SolrStubException(405, "Method not allowed: " + request.HttpMethod);
            switch (page)
            {
                case "update":
                    return core.Update(body);
                case "select":
                    // Only the form body is read for parameters and the URL's query string is
                    // ignored, whereas the server merges parameters from both.
                    return core.Select(HttpUtility.ParseQueryString(body));
                case "admin/ping":
                    return core.Ping();
                default:
                    throw new SolrStubException(404, "No such page: " + page);
            }
        }

        private static string ErrorXml(string message, int code)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<response>\n<lst name=\"responseHeader\"><int name=\"status\">" + code +
                   "</int><int name=\"QTime\">0</int></lst>\n<lst name=\"error\"><str name=\"msg\">" + System.Security.SecurityElement.Escape(message) +
                   "</str><int name=\"code\">" + code + "</int></lst>\n</response>";
        }
    }

    /// <summary>A request the stand-in refuses, with the HTTP status to answer.</summary>
    public class SolrStubException : Exception
    {
        public int Status { get; }

        public SolrStubException(int status, string message) : base(message)
        {
            Status = status;
        }
    }
}
