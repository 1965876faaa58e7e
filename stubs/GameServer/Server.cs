// Stand-in of the game's server: the listeners on 127.0.0.1 (rank service over TCP, download folder over HTTP/1.1).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// A running server. Start(0, 0) takes free ports (read HttpPort / RankPort); Stop() closes the
    /// listeners. The rank service answers each request line with RankBoard (protocol there); the HTTP
    /// folder serves GET /download/text.assetbundle.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string BundlePath = "/download/text.assetbundle";

        readonly TcpListener http, rank;
        readonly byte[] bundle = BuildBundle();
        public readonly RankBoard Board = new RankBoard();

        public int HttpPort { get { return ((IPEndPoint)http.LocalEndpoint).Port; } }
        public int RankPort { get { return ((IPEndPoint)rank.LocalEndpoint).Port; } }

        Server(int httpPort, int rankPort)
        {
            http = new TcpListener(IPAddress.Loopback, httpPort);
            rank = new TcpListener(IPAddress.Loopback, rankPort);
        }

        public static Server Start(int httpPort, int rankPort)
        {
            Server s = new Server(httpPort, rankPort);
            s.http.Start();
            try { s.rank.Start(); } catch { s.http.Stop(); throw; }
            s.Accept(s.http, s.ServeHttp);
            s.Accept(s.rank, s.ServeRank);
            return s;
        }

        public void Stop() { http.Stop(); rank.Stop(); }
        public void Dispose() { Stop(); }

        void Accept(TcpListener listener, Action<Stream> serve)
        {
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = listener.AcceptTcpClient(); } catch { return; } // stopped
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        using (c)
                        {
                            try
                            {
                                c.ReceiveTimeout = c.SendTimeout = 10000;
                                serve(c.GetStream());
                            }
                            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
                        }
                    });
                }
            });
            t.IsBackground = true;
            t.Start();
        }

        // One answer per request line until the client closes.
        void ServeRank(Stream s)
        {
            StreamReader reader = new StreamReader(s, new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                byte[] answer = Encoding.UTF8.GetBytes(Board.Answer(line));
                s.Write(answer, 0, answer.Length);
            }
        }

        // One request per connection (Connection: close); GET or HEAD of the bundle, else 404/405.
        void ServeHttp(Stream s)
        {
            StreamReader reader = new StreamReader(s, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { } // headers; a GET has no body
            if (request.Length != 3) return;
            string path = request[1].Split('?')[0];
            bool get = request[0] == "GET", headOnly = request[0] == "HEAD";
            string status = !get && !headOnly ? "405 Method Not Allowed" : path == BundlePath ? "200 OK" : "404 Not Found";
            byte[] body = status.StartsWith("200") ? bundle : Encoding.ASCII.GetBytes(status + "\n");
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: "
                + (status.StartsWith("200") ? "application/octet-stream" : "text/plain") + "\r\nContent-Length: " + body.Length
                + "\r\nConnection: close\r\n\r\n");
            s.Write(header, 0, header.Length);
            if (!headOnly) s.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The stand-in bundle (zip, one entry per asset): entry "text" holds one leading byte and then
        /// the inner bundle that ResourceLoader decrypts (drops that byte) and loads from memory.
        /// </summary>
        public static byte[] BuildBundle()
        {
            byte[] inner = Zip("text", Encoding.UTF8.GetBytes("GameServer stand-in resources\n"));
            byte[] text = new byte[inner.Length + 1];
            text[0] = 0x5A;
            Buffer.BlockCopy(inner, 0, text, 1, inner.Length);
            return Zip("text", text);
        }

        static byte[] Zip(string entryName, byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (Stream e = zip.CreateEntry(entryName).Open())
                e.Write(data, 0, data.Length);
            return ms.ToArray();
        }
    }
}
