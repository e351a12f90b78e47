// Stand-in of the company platform's mobile API: `dotnet run -- --urls http://127.0.0.1:5080 [--data <file>]`.
using System;
using Microsoft.Extensions.Hosting;

namespace PlatformServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            var url = Arg("--urls", "http://127.0.0.1:5080");
            using var app = Server.Start(url, Arg("--data", Server.DefaultDataFile));
            Console.WriteLine($"Platform server on {url}");
            app.WaitForShutdown();
            return 0;
        }
    }
}
