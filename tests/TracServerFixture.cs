using System;
using System.Diagnostics;
using System.IO;

namespace Brirera.Trac.Tests
{
    /// <summary>
    /// Starts the Trac stand-in stubs/trac_server.py with the sample data on a free port, and stops it after.
    /// </summary>
    public sealed class TracServerFixture : IDisposable
    {
        /// <summary>
        /// The server process.
        /// </summary>
        private readonly Process _server;

        /// <summary>
        /// Initializes a new instance of the TracServerFixture class.
        /// </summary>
        public TracServerFixture()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "trac_server.py")))
            {
                root = Path.GetDirectoryName(root);
            }

            ProcessStartInfo start = new ProcessStartInfo("python3") { RedirectStandardOutput = true, WorkingDirectory = root };
            start.ArgumentList.Add(Path.Combine("stubs", "trac_server.py"));
            start.ArgumentList.Add(Path.Combine("stubs", "trac_data.json"));
            _server = Process.Start(start);

            // The first line the server prints is its endpoint.
            Url = _server.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Gets the server's XML-RPC endpoint.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void Dispose()
        {
            _server.Kill();
            _server.Dispose();
        }
    }
}
