// Stands in for the jalsavel, Twitter and Facebook web services: WebService.exe [port] [dataDir].
using System;
using System.IO;
using System.Threading;

namespace WebServiceStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var server = new StandInServer(dataDir, port);
            server.Start();
            Console.WriteLine(server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
