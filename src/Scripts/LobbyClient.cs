/*
 * Drives matchmaking. It finds a lobby server, talks to it over TCP with framed text commands and,
 * once a room is assigned, opens a UDP MatchConnection whose player events it relays. Update works
 * through the steps in order: it waits for the app-instance list and for requestRoom to supply a
 * callback, connects to the first instance, sends the open command and waits for ok. It then sends
 * the room request and answers ping and ready until a host:port:ticket reply arrives, after which
 * it only polls the match connection. Every failure calls onFailed and removes the component.
 */
using UnityEngine;
using static LanriTo.Backend;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
namespace LanriTo
{
    public sealed class LobbyClient : MonoBehaviour
    {
        /// <summary>
        /// Address and ticket of an assigned room. The string form joins host, port and ticket with
        /// colons; for example, h:7777:t gives ip h, port 7777 and roomTicket t.
        /// </summary>
        public class MatchMaking
        {
            public readonly string ip;
            public readonly string roomTicket;
            public readonly int port;
            public MatchMaking(string ip, int port, string roomTicket)
            {
                this.ip = ip;
                this.port = port;
                this.roomTicket = roomTicket;
            }
            public MatchMaking(string fromString)
            {
                string[] val = fromString.Split(new char[] { ':' });
                ip = val[0];
                port = int.Parse(val[1]);
                roomTicket = val[2];
            }
            /// <summary>
            /// The UdpClient is created connected to the room address and is handed, with the
            /// player name and ticket, to the new MatchConnection.
            /// </summary>
            public MatchConnection connect(string playerName)
            {
                UdpClient c = new UdpClient(ip, port);
                return new MatchConnection(c, playerName, roomTicket);
            }
        }
        public interface Callback
        {
            void onConnection(MatchConnection con);
            void onJoin(MatchConnection.Player player);
            void onLeave(MatchConnection.Player player);
            void onTimeout(MatchConnection.Player player);
            void onFailed();
        }
        private const byte CLOSE = 13;
        public string publicKey = string.Empty;
        public string secretKey = string.Empty;
        private string nick = "noname";
        /// <summary>
        /// Built in Start with the region set at that moment, so setRegion only has an effect if
        /// called before Start runs.
        /// </summary>
        private GetAppInstancesRequest lobbies;
        private AppInstance lobbyServer;
        private TcpClient tcp;
        private CommandQueue commands;
        /// <summary>
        /// openSent, roomRequested and canRequestRoom record progress through the lobby handshake
        /// and decide how Update reads the next reply.
        /// </summary>
        private bool openSent;
        private bool roomRequested;
        private bool canRequestRoom;
        private int roomSize;
        private int myRank;
        private int rankDelta;
        private Callback callback;
        private bool sandbox;
        private Region region;



        private bool connectionEstablished;
        private MatchConnection con;
        private void Start()
        {
            lobbies = new GetAppInstancesRequest(publicKey, secretKey, region, this.gameObject);
            tcp = null;
        }
        public void setRegion(Region region)
        {
            this.region = region;
        }
        /// <summary>
        /// Handles at most one match event or one lobby reply per frame.
        /// </summary>
        private void Update()
        {
            if (connectionEstablished)
            {
                MatchConnection.PlayerEvent ev = con.getEvent();
                if (ev == null)
                {
                    return;
                }
                switch (ev.type)
                {
                    case MatchConnection.EventType.JOIN:
                        callback.onJoin(ev.player);
                        break;
                    case MatchConnection.EventType.LEAVE:
                        callback.onLeave(ev.player);
                        break;
                    case MatchConnection.EventType.TIMEOUT:
                        callback.onTimeout(ev.player);
                        break;
                }
            }
            else
            {
                // Connecting waits until the public requestRoom has set callback, so the sandbox
                // value that open sends is the one requestRoom stored; once tcp is set, this block
                // does not run again.
                if (tcp == null && lobbies.isDone && callback != null)
                {
                    // Only the first instance in the list is tried, and an empty list fails
                    // immediately.
                    List<AppInstance> lobbies = this.lobbies.get;
                    if (lobbies.Count > 0)
                    {
                        AppInstance s = lobbies[0];
                        lobbyServer = s;
                        try
                        {
                            tcp = new TcpClient(lobbyServer.ip, lobbyServer.port);
                        }
                        catch (SocketException)
                        {
                            callback.onFailed();
                            Destroy(this);
                            return;
                        }
                        commands = new CommandQueue(tcp);
                        open(publicKey, sandbox);
                    }
                    else
                    {
                        callback.onFailed();
                        Destroy(this);
                    }
                }
                if (commands == null)
                {
                    return;
                }
                Command c = commands.get();
                if (c != null)
                {
                    // Each branch that expects more lobby traffic re-arms reading, through
                    // readData or send with read true. The room assignment branch doesn't, which
                    // ends lobby reads.
                    if (roomRequested)
                    {
                        string s = c.getString();
                        if (s == "ok")
                        {
                            commands.readData();
                            return;
                        }
                        if (s == "quit")
                        {
                            callback.onFailed();
                            Destroy(this);
                            return;
                        }
                        if (s == "ping")
                        {
                            commands.send("ping:", true);
                            return;
                        }
                        if (s == "ready")
                        {
                            commands.send("ready:true", true);
                            return;
                        }

                        // Any other reply is taken as the room assignment in host:port:ticket
                        // form.
                        MatchMaking mm = new MatchMaking(c.getString());

                       
                        this.con = mm.connect(nick);
                        callback.onConnection(this.con);
                        connectionEstablished = true;
                    }
                    else if (openSent)
                    {
                        // The first reply after open decides whether room requests are allowed;
                        // anything other than ok ends the session.
                        if (c.getString() == "ok")
                        {
                            canRequestRoom = true;
                            requestRoom();
                        }
                        else
                        {
                            callback.onFailed();
                            Destroy(this);
                        }
                    }
                }
            }
        }
        public void setNick(string nick)
        {
            this.nick = nick;
        }
        /// <summary>
        /// Sends room, size, rank and rank delta joined by colons, at most once; for example, sizes
        /// 4, 1500 and 100 send room:4:1500:100.
        /// </summary>
        private void requestRoom()
        {
            if (callback == null)
            {
                Debug.Log("LobbyClient:no callback set");
                return;
            }
            if (roomRequested)
            {
                return;
            }
            roomRequested = true;
            commands.send("room:" + roomSize + ":" + myRank + ":" + rankDelta, true);
        }
        /// <summary>
        /// Stores the parameters and callback. If the lobby has not yet accepted open, the private
        /// requestRoom runs later from Update when ok arrives.
        /// </summary>
        public void requestRoom(int roomSize, int myRank, int rankDelta, bool sandbox, Callback callback)
        {
            this.callback = callback;
            this.roomSize = roomSize;
            this.myRank = myRank;
            this.rankDelta = rankDelta;
            this.sandbox = sandbox;
            if (canRequestRoom)
            {
                requestRoom();
            }
        }
        /// <summary>
        /// The bool is written through its ToString, giving client, the app key and True or False.
        /// commands must already exist, so this works only after Update has connected.
        /// </summary>
        public void open(string app, bool sandbox)
        {
            string o = "client:" + app + ":" + sandbox;

            commands.send(o, true);
            openSent = true;
        }
        /// <summary>
        /// Sends the single CLOSE byte as a raw-byte frame without waiting for a reply, then
        /// removes the component.
        /// </summary>
        private void close()
        {
            commands.send(new byte[] { CLOSE }, false);
            commands.flush();
            Destroy(this);
        }
    }
}
