// Stand-in for the game's backend servers: the TCP lobby that groups clients asking for a room and sends them to the match relay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackendServer
{
    sealed class Lobby
    {
        sealed class Client
        {
            public TcpClient Tcp;
            public string App;
            public bool Sandbox;
            public int Size, Rank, Delta;
        }

        readonly Server server;
        readonly int port;
        readonly List<Client> clients = new List<Client>();
        readonly List<Client> waiting = new List<Client>();
        TcpListener listener;
        public int Port;

        public Lobby(Server server, int port)
        {
            this.server = server;
            this.port = port;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            lock (clients) foreach (Client c in clients) c.Tcp.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        // Frames both ways are [int32 big-endian length = payload + 1][code: 1 string, 2 bytes][payload].
        void Serve(TcpClient tcp)
        {
            var c = new Client { Tcp = tcp };
            lock (clients) clients.Add(c);
            try
            {
                Stream s = tcp.GetStream();
                string str;
                while ((str = Read(s)) != null)
                {
                    string[] a = str.Split(':');
                    if (a[0] == "client" && a.Length == 3)
                    {
                        c.App = a[1];
                        c.Sandbox = a[2] == "True";
                        Send(c, server[c.App] != null ? "ok" : "quit");
                    }
                    else if (a[0] == "room" && a.Length == 4 && c.App != null)
                    {
                        c.Size = int.Parse(a[1]);
                        c.Rank = int.Parse(a[2]);
                        c.Delta = int.Parse(a[3]);
                        lock (waiting)
                        {
                            waiting.Add(c);
                            Match();
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (FormatException) { }
            finally
            {
                lock (waiting) waiting.Remove(c);
                lock (clients) clients.Remove(c);
                tcp.Close();
            }
        }

        // The first waiting client with enough others of its app, sandbox, room size and rank range gets a room.
        void Match()
        {
            foreach (Client first in waiting)
            {
                var room = new List<Client> { first };
                foreach (Client c in waiting)
                {
                    if (c != first && room.Count < first.Size && c.App == first.App && c.Sandbox == first.Sandbox && c.Size == first.Size
                        && room.All(m => Math.Abs(m.Rank - c.Rank) <= Math.Min(m.Delta, c.Delta)))
                    {
                        room.Add(c);
                    }
                }
                if (room.Count == first.Size)
                {
                    string ticket = server.relay.Open();
                    foreach (Client m in room)
                    {
                        waiting.Remove(m);
                        Send(m, "127.0.0.1:" + server.RelayPort + ":" + ticket);
                    }
                    return;
                }
            }
        }

        // A string frame, or null at the end of the stream or on a bytes frame (the client's close).
        static string Read(Stream s)
        {
            byte[] head = ReadExactly(s, 5);
            if (head == null) return null;
            int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            byte[] payload = ReadExactly(s, len - 1);
            if (payload == null || head[4] != 1) return null;
            return Encoding.UTF8.GetString(payload);
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            var b = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = s.Read(b, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return b;
        }

        static void Send(Client c, string str)
        {
            byte[] payload = Encoding.UTF8.GetBytes(str);
            int len = payload.Length + 1;
            byte[] frame = new byte[] { (byte)(len >> 24), (byte)(len >> 16), (byte)(len >> 8), (byte)len, 1 }.Concat(payload).ToArray();
            lock (c) c.Tcp.GetStream().Write(frame, 0, frame.Length);
        }
    }
}
