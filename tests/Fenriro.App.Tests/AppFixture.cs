using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Fenriro.Device;
using Xunit;

namespace Fenriro.App.Tests
{
    /// <summary>
    /// The backend stand-in with its shipped data on a free port, and the app's HOME in a new
    /// temporary folder, so that its disk cache starts empty.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        private readonly Process _server;

        /// <summary>
        /// The backend stand-in's build beside this one, with its data.
        /// </summary>
        public static readonly string ServerFolder = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Fenriro.App.Tests"), Path.Combine("stubs", "ApiServer"));

        public AppFixture()
        {
            this._server = StartServer(null, out var apiBaseUrl);
            this._server.OutputDataReceived += (sender, e) => this.ServerOutput.Enqueue(e.Data ?? "");
            this._server.BeginOutputReadLine();

            this.ApiBaseUrl = apiBaseUrl;
            Environment.SetEnvironmentVariable("FENRIRO_API", this.ApiBaseUrl);
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("fenriro-home-").FullName);
        }

        /// <summary>
        /// Starts the backend stand-in on a free port, with its shipped data or else the given
        /// folder, and waits until it answers.
        /// </summary>
        public static Process StartServer(string dataFolder, out string apiBaseUrl)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(ServerFolder, "ApiServer.dll")}\" --urls http://127.0.0.1:{port}" + (dataFolder == null ? "" : $" --data \"{dataFolder}\""))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });

            var url = apiBaseUrl = $"http://127.0.0.1:{port}/v1/";
            using (var http = new HttpClient())
                Poll(() => { try { return http.GetAsync(url + "revisions").Result.IsSuccessStatusCode; } catch { return false; } }, "the server to answer");
            return server;
        }

        public string ApiBaseUrl { get; }

        public ConcurrentQueue<string> ServerOutput { get; } = new ConcurrentQueue<string>();

        public static void Poll(Func<bool> done, string what) => Poll(done, () => what);

        public static void Poll(Func<bool> done, Func<string> what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException($"Waited in vain for {what()}");
                Thread.Sleep(100);
            }
        }

        public void Dispose() => this._server.Kill(true);
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// What a user does on the Device's screen: waits for a text, and taps what is numbered.
    /// </summary>
    public static class Screen
    {
        public static string WaitFor(this Phone phone, string text)
        {
            string screen = null;
            AppFixture.Poll(() => (screen = phone.Render()).Contains(text), () => $"'{text}' on the screen:\n{screen}");
            return screen;
        }

        public static string TapOn(this Phone phone, string label)
        {
            var screen = phone.WaitFor(label);
            var match = Regex.Match(screen, @"\[(\d+)\][^\[\n]*?" + Regex.Escape(label));
            Assert.True(match.Success, $"Nothing to tap for '{label}' on:\n{screen}");
            phone.Tap(int.Parse(match.Groups[1].Value));
            return screen;
        }
    }
}
