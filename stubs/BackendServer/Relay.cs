// Stand-in for the game's backend servers: the UDP match relay (join, leave, player list, broadcast, ping and timeout).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackendServer
{
    sealed class Relay
    {
        sealed class Member
        {
            public IPEndPoint Ep;
            public string Id, Nick;
            public DateTime Seen, Pinged;
        }

        const byte Join = 44, Leave = 45, Broadcast = 46, GetPlayers = 49;
        readonly int port;
        readonly Dictionary<string, List<Member>> rooms = new Dictionary<string, List<Member>>();
        UdpClient udp;
        Timer timer;
        int nextId;
        public int Port;
        public TimeSpan PingEvery = TimeSpan.FromSeconds(2), TimeoutAfter = TimeSpan.FromSeconds(10);

        public Relay(int port)
        {
            this.port = port;
        }

        public void Start()
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            new Thread(Receive) { IsBackground = true }.Start();
            timer = new Timer(_ => Tick(), null, 500, 500);
        }

        public void Stop()
        {
            timer?.Dispose();
            udp?.Close();
        }

        public string Open()
        {
            string ticket = Server.NewToken();
            lock (rooms) rooms[ticket] = new List<Member>();
            return ticket;
        }

        // Each datagram is a bytes frame [int32 len][2][inner], inner = [int32 size][op][int32 roomLen][room][payload].
        void Receive()
        {
            var ep = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] d;
                try { d = udp.Receive(ref ep); }
                catch (SocketException) { if (udp.Client == null) return; continue; }
                catch (ObjectDisposedException) { return; }
                if (d.Length < 14 || d[4] != 2) continue;
                int roomLen = BigEndian(d, 10);
                if (roomLen < 0 || 14 + roomLen > d.Length) continue;
                string room = Encoding.UTF8.GetString(d, 14, roomLen);
                byte[] payload = d.Skip(14 + roomLen).ToArray();
                lock (rooms) Handle(d[9], room, payload, ep);
            }
        }

        void Handle(byte op, string room, byte[] payload, IPEndPoint ep)
        {
            if (!rooms.TryGetValue(room, out List<Member> members)) return;
            Member me = members.Find(m => m.Ep.Equals(ep));
            if (me != null) me.Seen = DateTime.UtcNow;
            if (op == Join && me == null)
            {
                me = new Member { Ep = ep, Id = (++nextId).ToString(), Nick = Encoding.UTF8.GetString(payload), Seen = DateTime.UtcNow, Pinged = DateTime.UtcNow };
                members.Add(me);
                ToOthers(members, me, "join:" + me.Nick + ",id:" + me.Id);
            }
            else if (op == Leave && me != null)
            {
                members.Remove(me);
                ToOthers(members, me, "leave:" + me.Nick + ",id:" + me.Id);
            }
            else if (op == Broadcast && me != null)
            {
                foreach (Member m in members) if (m != me) Send(m.Ep, me.Id, payload);
            }
            else if (op == GetPlayers && me != null)
            {
                Send(ep, "server", Encoding.UTF8.GetBytes(string.Join(",", members.Select(m => "[" + m.Id + ";" + m.Nick + "]"))));
            }
        }

        void Tick()
        {
            lock (rooms)
            {
                DateTime now = DateTime.UtcNow;
                foreach (List<Member> members in rooms.Values)
                {
                    foreach (Member m in members.ToArray())
                    {
                        if (now - m.Seen > TimeoutAfter)
                        {
                            members.Remove(m);
                            ToOthers(members, m, "timeout:" + m.Id);
                        }
                        else if (now - m.Pinged > PingEvery)
                        {
                            m.Pinged = now;
                            Send(m.Ep, "server", Encoding.UTF8.GetBytes("ping"));
                        }
                    }
                }
            }
        }

        void ToOthers(List<Member> members, Member me, string text)
        {
            foreach (Member m in members) if (m != me) Send(m.Ep, "server", Encoding.UTF8.GetBytes(text));
        }

        // To a client: [int32 lenSender][int32 lenData][sender][data], big-endian.
        void Send(IPEndPoint to, string sender, byte[] data)
        {
            byte[] s = Encoding.UTF8.GetBytes(sender);
            byte[] packet = Int(s.Length).Concat(Int(data.Length)).Concat(s).Concat(data).ToArray();
            try { udp.Send(packet, packet.Length, to); }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        static byte[] Int(int i) => new[] { (byte)(i >> 24), (byte)(i >> 16), (byte)(i >> 8), (byte)i };

        static int BigEndian(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
    }
}
