// Update server stand-in: answers every HTTP request on 127.0.0.1 with the text of a version file, in the form the
// plug-in's update check reads ("version;notes"; an empty version means up to date). The file is read again for
// each request. Run it as `UpdateServer <version file> [port]` (it prints its address, then serves until Enter),
// or create an UpdateServer in a process of one's own.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private readonly string _versionFile;
        private readonly TcpListener _listener;
        private readonly Thread _thread;

        /// <summary>Starts serving the version file on 127.0.0.1 at the port (0: a free one).</summary>
        public UpdateServer(string versionFile, int port = 0)
        {
            _versionFile = versionFile;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The address of the update check, to put in the plug-in's settings.</summary>
        public string Address
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/checkUpdate.php"; }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                    }
                    byte[] body = Encoding.UTF8.GetBytes(File.ReadAllText(_versionFile).Trim());
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: UpdateServer <version file> [port]");
                return;
            }
            using (UpdateServer server = new UpdateServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine(server.Address);
                Console.ReadLine();
            }
        }
    }
}
