// Stand-in for the game's backend servers: runs the HTTP REST backend, the TCP lobby and the UDP match relay on loopback.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BackendServer
{
    public sealed class Server : IDisposable
    {
        readonly Dictionary<string, App> apps = new Dictionary<string, App>();
        internal readonly Rest rest;
        internal readonly Lobby lobby;
        internal readonly Relay relay;

        // Bug reports as sent: device, product, version, data.
        public readonly List<string[]> BugReports = new List<string[]>();
        public int TokenSeconds = 3600;

        public Server(int httpPort = 0, int lobbyPort = 0, int relayPort = 0)
        {
            rest = new Rest(this, httpPort);
            relay = new Relay(relayPort);
            lobby = new Lobby(this, lobbyPort);
        }

        public string HttpUrl => rest.Url;
        public int LobbyPort => lobby.Port;
        public int RelayPort => relay.Port;
        public System.Threading.CancellationToken Stopping => rest.Stopping;

        public Server Start()
        {
            relay.Start();
            lobby.Start();
            rest.Start();
            return this;
        }

        public void Stop()
        {
            rest.Stop();
            lobby.Stop();
            relay.Stop();
        }

        public void Dispose() => Stop();

        public App AddApp(string publicKey, string secretKey)
        {
            lock (apps) return apps[publicKey] = new App(secretKey);
        }

        public App this[string publicKey]
        {
            get { lock (apps) return apps.TryGetValue(publicKey ?? "", out App a) ? a : null; }
        }

        internal static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    }
}
