using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Device;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

// The host stand-in and the app's process are one per test process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateTix.Tests
{
    /// <summary>The platform server stand-in on a free loopback port, and the app on the device runner with fresh data.</summary>
    public sealed class TestApp : IDisposable
    {
        public readonly string Url;
        public readonly Phone Phone;
        public readonly string DataDir;
        private WebApplication _Server;
        private readonly string _DataFile;

        public TestApp(string dataFile = "platform.json")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _DataFile = Path.Combine(AppContext.BaseDirectory, "Data", dataFile);
            StartServer();
            DataDir = Path.Combine(Path.GetTempPath(), "dratetix-test-" + Guid.NewGuid().ToString("N"));
            Phone = Phone.Start(DataDir);
        }

        public string Screen() => Phone.Screen();

        /// <summary>The platform's data file with a change, in the temp folder (the constructor takes an absolute path as it is).</summary>
        public static string DataWith(string name, Action<JObject> change)
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "platform.json")));
            change(data);
            var file = Path.Combine(Path.GetTempPath(), "dratetix-" + name + ".json");
            File.WriteAllText(file, data.ToString());
            return file;
        }

        /// <summary>The server's state (what the app sent that no screen shows, e.g. push tokens).</summary>
        public PlatformServer.Data ServerData => (PlatformServer.Data)_Server.Services.GetService(typeof(PlatformServer.Data));

        public void StartServer() => _Server = PlatformServer.Server.Start(Url, _DataFile);

        /// <summary>The platform goes down (its state is lost, as with a restart of the platform).</summary>
        public void StopServer()
        {
            _Server.StopAsync().Wait();
            _Server.DisposeAsync().AsTask().Wait();
        }

        /// <summary>Types the platform address on the URL screen and confirms it.</summary>
        public TestApp Connect()
        {
            Phone.Type("editText1", Url);
            Phone.Tap("app_btnValidate");
            return this;
        }

        /// <summary>Signs in on the login screen.</summary>
        public TestApp SignIn(string login = "jdupont", string password = "Jean2026!")
        {
            Phone.Type("loginUserEditText", login);
            Phone.Type("loginPasswordEditText", password);
            Phone.Tap("loginConnexionBtn");
            return this;
        }

        public void Dispose()
        {
            Phone.Quit();
            StopServer();
            // The app sets the process's default culture from its language (e.g. Thai); the next test starts without it.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = null;
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
