// Stand-in for the game's backend servers: the program that runs them on this machine's loopback until stopped.
// dotnet run --project stubs/BackendServer [-- --http 8888 --lobby 0 --relay 0]   (0 = any free port)
using System;

namespace BackendServer
{
    public static class Program
    {
        static void Main(string[] args)
        {
            int http = 8888, lobby = 0, relay = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                int v = int.Parse(args[i + 1]);
                if (args[i] == "--http") http = v;
                else if (args[i] == "--lobby") lobby = v;
                else if (args[i] == "--relay") relay = v;
            }
            using var server = new Server(http, lobby, relay);
            Seed(server);
            server.Start();
            Console.WriteLine("backend stand-in: REST " + server.HttpUrl + ", lobby tcp " + server.LobbyPort + ", relay udp " + server.RelayPort);
            server.Stopping.WaitHandle.WaitOne();
        }

        // What the apps' admins would have entered on the real backend, for the apps the sandbox components use.
        public static void Seed(Server server)
        {
            for (int n = 1; n <= 4; n++) server.AddApp("APP_ID_PLACEHOLDER_" + n, "SECRET_KEY_PLACEHOLDER_" + n);
            server["APP_ID_PLACEHOLDER_2"].AddNews("Welcome", "The backend stand-in is running.");
            server["APP_ID_PLACEHOLDER_2"].AddNews("Update", "Cloud saves and surveys work against this machine.");
            server["APP_ID_PLACEHOLDER_3"].AddSurvey(100, "Which faction do you play?|Schillae|Guardian", "What should we add next?");
            server["APP_ID_PLACEHOLDER_3"].AddAccount("player@mail.example", "PASSWORD_PLACEHOLDER");
            server["APP_ID_PLACEHOLDER_4"].Settings["maxPlayers"] = "2";
            server["APP_ID_PLACEHOLDER_4"].Settings["motd"] = "Hello, commander";
        }
    }
}
