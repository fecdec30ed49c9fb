using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UpdateRetriever.Tests
{
    /// <summary>Ports on 127.0.0.1 for the servers a test starts.</summary>
    internal static class Loopback
    {
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Waits up to 10 seconds for a server to listen on the port.</summary>
        public static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
