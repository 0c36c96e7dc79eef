// Stand-in for the search server (not the real one): command line entry of the in-memory server.
// Usage: SolrStub <port> [core ...]   (default cores: AllVersions LatestVersion)
using System;
using System.Linq;
using System.Threading;

namespace SolrStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: SolrStub <port> [core ...]");
                return 2;
            }
            string[] cores = args.Skip(1).ToArray();
            using (SolrStubServer server = new SolrStubServer(cores))
            {
                server.Start(port);
                Console.WriteLine("SolrStub listening on " + server.BaseUrl + " (cores: " + string.Join(", ", server.CoreNames) + "); Ctrl+C stops it.");
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
