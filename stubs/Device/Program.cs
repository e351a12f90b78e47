// The phone: starts DrateTix's launcher activity and lets a user drive it, one command a line (see README.md).
using System;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Array.IndexOf(args, "--data") is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            if (data == null)
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/Device -- --data <folder>");
                return 2;
            }
            var phone = Phone.Start(data);
            Console.WriteLine(phone.Screen());
            string line;
            while (!phone.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                var output = phone.Run(line);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            phone.Quit();
            return 0;
        }
    }
}
