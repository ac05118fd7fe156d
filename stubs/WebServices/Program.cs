// Runs the stand-in web services alone: dotnet run --project stubs/WebServices [-- port]. Prints the base URL to put
// in SERVICES_URL and answers until Enter is pressed or the process is stopped.
using System;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (Server server = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("Stand-in services at " + server.BaseUrl + " (backend version " + server.Version + ")");
                Console.WriteLine("Set SERVICES_URL=" + server.BaseUrl + " for the game; press Enter to stop.");
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.ReadLine();
            }
        }
    }
}
