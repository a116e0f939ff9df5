// Stand-in for the Photon cloud: the console start (`dotnet run --project stubs/PhotonRelay -- PORT`, 0 = any free port).
using System;
using System.Threading;

namespace PhotonRelay
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            Relay relay = new Relay();
            port = relay.Start(port);
            Console.WriteLine("PhotonRelay listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
