// Stand-in for the product's back end, which can't be had here: serves the web api that
// WebApiHandler calls, from the data file beside the program.
using System;
using System.IO;
using System.Threading;

namespace Backend
{
    public static class Program
    {
        /// <summary>
        /// Starts the stand-in back end on the URL prefix given, e.g. http://127.0.0.1:8080/
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Backend.exe URL-PREFIX");
                return 2;
            }
            var server = new BackendServer(args[0], Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend-data.json"));
            server.Start();
            Console.WriteLine("Stand-in back end listening on {0}; Ctrl+C stops it", args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
