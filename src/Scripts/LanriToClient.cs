/*
 * Client side of a room-based UDP messaging protocol. MatchCommand builds request packets with a
 * size field, a one-byte command code, the room name and a payload, then passes them to
 * Command.wrap. MatchConnection sends a join and a player-list request when it is created, then
 * keeps one asynchronous receive running. Each datagram is decoded as ClientData: text from the
 * sender "server" updates the player list and the event queue, and every other message is queued
 * for callers to poll through Available and Get. ReliableCommunication adds sequence numbers, acks
 * and timed resends on top of a connection, and the caller drives it by calling update repeatedly.
 * The receive callback thread and callers share the queue, events and players collections, which
 * are guarded by locking each collection.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Threading;
using UnityEngine;

namespace LanriTo {
	public class MatchCommand {
		
		/// <summary>
		/// Command codes, written as the single byte that follows the size field.
		/// </summary>
		private const byte Join = 44;
		private const byte Leave = 45;
		private const byte Broadcast = 46;
		private const byte Unicast = 47;
		private const byte GetPlayers = 49;
		private const byte Ping = 50;
		
		/// <summary>
		/// Size of the command-code byte; also used as the length of the one-zero-byte filler
		/// payload for ping and getPlayers.
		/// </summary>
		private const byte headerSize = 1;
		
		public static byte[] join(string roomTicket, string playerName) {
			var temp = playerName;
			byte[] tempBytes = Encoding.UTF8.GetBytes(temp);
			return send(Join, roomTicket, tempBytes);
		}
		
		public static byte[] leave(string roomTicket, string playerName) {
			var temp = playerName;
			byte[] tempBytes = Encoding.UTF8.GetBytes(temp);
			return send(Leave, roomTicket, tempBytes);
		}
		
		public static byte[] ping(string roomTicket) {
			return send(Ping, roomTicket, new byte[headerSize]);
		}
		
		public static byte[] broadCast(string room, byte[] bytes) {
			return send(Broadcast, room, bytes);
		}
		
		public static byte[] getPlayers(string room) {
			return send(GetPlayers, room, new byte[headerSize]);
		}
		
		//wraps a payload with a header.
		public static byte[] send(byte code, string room, byte[] payload) {
			// The capacity is only a starting size; the stream grows as the room bytes and length
			// fields are written.
			var ms = new MemoryStream(payload.Length + MatchCommand.headerSize);
			using (var bw = new BinaryWriter(ms))
			{
				byte[] roomBytes = Encoding.UTF8.GetBytes (room);
				// The size counts the code byte, room bytes and payload, but not itself or the
				// 4-byte room length; for room "ab" and a 1-byte payload it is 1+2+1=4, while
				// 4+1+4+2+1=12 bytes are written.
				int payloadSize = payload.Length + roomBytes.Length + headerSize;
				
				bw.Write(Utils.toBigEndian(payloadSize));
				bw.Write(code);
				bw.Write(Utils.toBigEndian(roomBytes.Length));
				bw.Write(roomBytes);
				bw.Write(payload);
			}
			// MemoryStream.ToArray still returns the contents after disposing the writer has
			// closed the stream.
			var bytes = ms.ToArray();
			ms.Close();
			return Command.wrap(bytes);
		}
	}

	public sealed class MatchConnection {
		public class PlayerEvent {
			public readonly EventType type;
			public readonly Player player;

			public PlayerEvent(EventType t, Player p) {
				type = t;
				player = p;
			}
		}
		
		public sealed class Player {
			public readonly string id;
			public readonly string nick;
		
			public Player(string id, string nick) {
				this.id = id;
				this.nick = nick;
			}
		}
		
		public enum EventType
		{
			JOIN, LEAVE, TIMEOUT
		}

		public sealed class ClientData {
			public readonly string senderId;
			public readonly byte[] data;
			
			public ClientData(string senderId, byte[] data) {
				this.senderId = senderId;
				this.data = data;
			}
			
			/// <summary>
			/// Layout is sender length, data length, sender UTF-8 bytes, then data, matching
			/// fromBytes; sender "ab" with 3 data bytes gives 4+4+2+3=13 bytes.
			/// </summary>
			public byte[] toBytes() {
				var senderIdBytes = Encoding.UTF8.GetBytes(senderId);
				var lenSender = senderIdBytes.Length;
				var lenData = data.Length;
				var packetSize = 4 + 4 + lenSender + lenData;
				
				var ms = new MemoryStream(packetSize);
				using (var bw = new BinaryWriter(ms))
				{
				    //big-endian 
					bw.Write(Utils.toBigEndian(lenSender));
					bw.Write(Utils.toBigEndian(lenData));
					bw.Write(senderIdBytes);
					bw.Write(data);
				}
				var bytes = ms.ToArray();
				ms.Close();
				return bytes;
			}
			
			public static ClientData fromBytes(byte[] bytes) {
				byte[] sender = null;
				byte[] data = null;

				
				var ms = new MemoryStream(bytes);
				using (var br = new BinaryReader(ms))
				{
                    //big-endian
					var lenSender = Utils.fromBigEndian(br.ReadInt32());
					var lenData = Utils.fromBigEndian(br.ReadInt32());
					// ReadBytes returns fewer bytes than asked if the datagram is shorter than its
					// lengths claim.
					sender = br.ReadBytes(lenSender);
					data = br.ReadBytes(lenData);
				}
				ms.Close();
				
				var senderStr = Encoding.UTF8.GetString(sender);
				return new ClientData(senderStr, data);
			}
		}

		
		private readonly UdpClient udp;
		private readonly string room;
		private readonly string playerNick;

		private readonly List<Player> players;
		private volatile bool running = true; //volatile is important because we are sharing between threads
		/// <summary>
		/// Filled by the receive callback thread and drained by callers through Get, so every
		/// access locks it.
		/// </summary>
		private readonly Queue<ClientData> queue;
		private readonly Queue<PlayerEvent> events = new Queue<PlayerEvent>();

		/// <summary>
		/// A single formatter shared by send and getObject; getObject replaces its Binder on each
		/// call.
		/// </summary>
		private readonly System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

		public MatchConnection(UdpClient udp, string playerNick, string room) {
			queue = new Queue<ClientData>();
			players = new List<Player>();
			this.udp = udp;
			this.room = room;
			this.playerNick = playerNick;

			// The receive loop is started only after the join and the player-list request have
			// been sent.
			sendBytes(MatchCommand.join(room, playerNick));
			getPlayersFromServer();
			doRead();
		}

		public bool Available {
			get {
				lock(queue) {
					return queue.Count > 0;
				}
			}
		}

		/// <summary>
		/// Returns null instead of waiting when nothing is queued.
		/// </summary>
		public ClientData Get {
			get {
				lock(queue) {
					if (queue.Count > 0)
						return queue.Dequeue();
					else
						return null;
				}
			}
		}

		public string getNick(string senderId) {
			lock(players) {
				foreach (var p in players) {
					if (p.id == senderId) {
						return p.nick;
					}
				}
			}
			// Unknown ids give an empty nick, which processTimeout then stores in its event.
			return string.Empty;
		}

		//sends an object to all players
		public void send(object obj) {
			var ms = new MemoryStream();
			// ReliableCommunication sends its Packet objects through here, so they travel as a
			// broadcast to the room.
			bin.Serialize(ms, obj);
			send(ms.ToArray());
			ms.Close();

		}

		public T getObject<T>(ClientData cd) {
			return this.getObject<T>(cd.data);
		}

		public T getObject<T>(byte[] data) {
			var ms = new MemoryStream(data);
			// Set before every Deserialize, so the binder always matches the type asked for in
			// this call.
			bin.Binder = new AllowedTypesBinder(typeof(T));
			return (T)bin.Deserialize(ms);
		}

		public void send(byte[] bytes) {
			sendBytes(MatchCommand.broadCast(room, bytes));
		}

		public void send(string str) {
			var bytes = Encoding.UTF8.GetBytes(str);
			sendBytes(MatchCommand.broadCast(room, bytes));
		}

		private void sendBytes(byte[] packet) {
			// Once closed, sends are dropped without error.
			if (!running)
				return;
			udp.Send(packet, packet.Length);
		}

		public void close() {
			if (!running)
				return;
			
			var packet = MatchCommand.leave(room, playerNick);
			sendBytes(packet);
			// Cleared only after the leave packet is sent, because sendBytes drops packets once
			// running is false; it also stops doRead from starting another receive.
			running = false;

			// we have to give the packet time to arrive
			Thread.Sleep(100);
			udp.Close();
		}

		public List<Player> getPlayers() {
			// Returns a copy so callers can iterate without holding the lock while the receive
			// thread changes the list.
			var ret = new List<Player>();
			lock(players) {
				foreach (var p in players) {
					ret.Add(p);
				}
			}
			return ret;
		}

		public void getPlayersFromServer() {
			byte[] c = MatchCommand.getPlayers(room);
			sendBytes(c);
		}

		private void processServerCommand(ClientData d) {
			var strData = Encoding.UTF8.GetString(d.data);
			// Answered with a ping packet; this is a separate if, so the branches below are still
			// checked.
			if (strData.StartsWith("ping")) {
				var ping = MatchCommand.ping(room);
				sendBytes(ping);
			}
			// Join and leave text is split on commas and then colons, so "join:Ann,id:7" gives
			// nick "Ann" and id "7".
			if (strData.StartsWith("join:")) {
				processJoinLeave(strData, true);
			} else if (strData.StartsWith("leave:")) {
				processJoinLeave(strData, false);
			} else if (strData.StartsWith("[")) {
				processClientsList(strData);
			} else if (strData.StartsWith("timeout:")) {
				processTimeout(strData);
			}
		}
		
		public PlayerEvent getEvent() {
			lock(events) {
				if (events.Count > 0)
					return events.Dequeue();
				else
					return null;
			}
		}
		
		private void putEvent(PlayerEvent e) {
			lock(events) {
				events.Enqueue(e);
			}
		}

		private void processTimeout(string str) {
			// "timeout:7" gives the id "7"; the nick is looked up before the player is removed.
			string[] args = str.Split(':');
			string senderId = args[1];
			var nick = getNick(senderId);
			var player = new Player(senderId, nick);
			players.RemoveAll(p => p.id == senderId);
			
			putEvent(new PlayerEvent(EventType.TIMEOUT, player));
		}

		private void processJoinLeave(string str, bool join)
		{
			var args = str.Split(',');
			var nick = args[0].Split(':')[1];
			var senderId = args[1].Split(':')[1];
			Player player = new Player(senderId, nick);
			
			lock(players) {
				if (join) {
					// A repeated join does not add a second entry, but a JOIN event is still
					// queued.
					if (!players.Exists(p => p.id == senderId)) {
						players.Add (player);
					}
				} else {
					// A LEAVE event is queued even if the id was not in the list.
					players.RemoveAll(p => p.id == senderId);
				}
			}

			var type = join ? EventType.JOIN : EventType.LEAVE;
			var e = new PlayerEvent(type, player);
			putEvent(e);
		}

		private void processClientsList(string s)
		{
			lock(players) {
				var newPlayers = new List<Player>();
				// Builds the new list, queues JOIN for ids not in the old list and LEAVE for old
				// ids missing from the new one, then replaces the contents; events are queued
				// while the players lock is held.
				var ps = s.Split(',');
				foreach (var p in ps)
				{
					var v = p.Substring(1, p.Length - 2);
					var vs = v.Split(';');
					Player player = new Player(vs[0], vs[1]);
					newPlayers.Add(player);
					bool exists = false;
					foreach (var player2 in players) {
						if (player2.id == player.id) {
							exists = true;
							break;
						}
					}
					if (!exists) {
						putEvent(new PlayerEvent(EventType.JOIN, player));
					}
				}
				foreach (var player in players) {
					bool exists = false;
					foreach (var player2 in newPlayers) {
						if (player.id == player2.id) {
							exists = true;
							break;
						}
					}
					if (!exists) {
						putEvent(new PlayerEvent(EventType.LEAVE, player));
					}
				}
				players.Clear();
				foreach (var p in newPlayers) {
					players.Add(p);
				}
			}
		}

		private void process(ClientData d) {
			// The sender id "server" is reserved for protocol commands; nothing from it reaches
			// the data queue.
			if (d.senderId == "server") {
				processServerCommand(d);
			} else {
				lock(queue) {
					queue.Enqueue(d);
				}
			}
		}

		private void read(IAsyncResult r) {
			var ep = new IPEndPoint(IPAddress.Any, 0);
			byte[] bytes; try { bytes = udp.EndReceive(r, ref ep); } catch (Exception) { doRead(); return; } // closed, or a datagram refused
			var cd = ClientData.fromBytes(bytes);
			if (cd != null)
				process(cd);
			// Each callback starts exactly one new receive, so at most one receive is pending at a
			// time.
			doRead();
		}

		private void doRead () {
			if (!running) 
				return;
			AsyncCallback requestCallback = new AsyncCallback(read);
			// The callback runs on a thread-pool thread, not the caller's thread.
			udp.BeginReceive(requestCallback, null);
		}
	}

	// handles guarantees order of messages and guarantees that messages will always arrive
	public sealed class ReliableCommunication<T> {
		[Serializable] 
		internal class Packet {
			/// <summary>
			/// ACK or SEND.
			/// </summary>
			public byte type;
			public int nr;

			public T data;
			/// <summary>
			/// Not serialized, so only the sender's copy keeps it, for timing resends.
			/// </summary>
			[NonSerialized]
			public long timeStamp;
			
			public Packet(byte type, int nr) {
				this.type = type;
				this.nr = nr;
			}
		}

		const byte ACK = 1;
		const byte SEND = 2;
		
		// packets that has not yet been acked
		private List<Packet> sent = new List<Packet>();
		
		// packets received from the client, but not read by data
		private List<Packet> received = new List<Packet>();
		
		// received packets, with a sequence number not directly following the last
		private readonly List<int> nonSeq;
		private readonly MatchConnection con;
		
		/// <summary>
		/// sendNr is the next number to assign, so the first packet gets 0; readNr is the highest
		/// number accepted in order, starting at -1 so 0 is expected first.
		/// </summary>
		private int sendNr;
		private int readNr;
		
		public ReliableCommunication(MatchConnection con) {
			this.con = con;
			sendNr = 0;
			readNr = -1;
			nonSeq = new List<int>();
		}

		public void send(T obj) {
			var p = new Packet(SEND, sendNr++);
			p.data = obj;
			p.timeStamp = Utils.CurrentTimeMillis();
			// Stays in sent until an ACK with the same number arrives.
			sent.Add(p);
			con.send(p);
		}

		/// <summary>
		/// Removes the first match; an ack for a number no longer in sent changes nothing.
		/// </summary>
		private void remove(int nr) {
			for(int i = 0; i < sent.Count; i++) {
				var p = sent[i];
				if (p.nr == nr) {
					sent.RemoveAt(i);
					return;
				}
			}
		}

		private void ack(int nr) {
			var p = new Packet(ACK, nr);
			con.send(p);
		}

		/// <summary>
		/// The sent and received lists have no locks; only the connection's own queues are locked.
		/// </summary>
		public void update() {
			//make sure that messages beyond a gap lost does not get stuck.
			while (nonSeq.Count > 0) {
				// With readNr 2 and nonSeq holding 3 and 4, readNr moves to 3, then 4, and the
				// loop ends once nonSeq is empty or the next number is missing.
				var n = readNr + 1;
				if (nonSeq.Contains(n)) {
					nonSeq.Remove(n);
					readNr = n;
				} else {
					break;
				}
			}
			//read received packets
			while (con.Available) {
				var p = con.getObject<Packet>(con.Get); 
				if (p.type == ACK) { //if ack, then remove from sent
					remove(p.nr);	
				} else {
					bool deliver = false;
					// With readNr 2, packet 5 is recorded in nonSeq and delivered at once; a
					// second copy of 5 is not delivered, and any number at or below readNr counts
					// as a duplicate and is dropped.
					if (p.nr > readNr) {
						if (p.nr == (readNr + 1)) {
							deliver = true;
							readNr = p.nr;
						} else {
							if (!nonSeq.Contains(p.nr)) {
								nonSeq.Add(p.nr);
								deliver = true;
							}
						}
					}
					if (deliver) {
						received.Add(p);
					}
					// Every SEND is acked, duplicates included, so the sender stops resending even
					// when an earlier ack was lost.
					ack(p.nr);
				}
			}
			//resend packets not acked by remote node
			long time = Utils.CurrentTimeMillis();
			foreach (var p in sent) {
				// A packet is sent again after more than 1000 ms without an ack, and its timer
				// restarts from now.
				if (((time - p.timeStamp)) > 1000) {
					p.timeStamp = time;
					con.send (p);
				}
			}
		}

		public List<MatchConnection.Player> getPlayers() {
			return con.getPlayers();
		}

		/// <summary>
		/// Returns default(T) when empty, which for value types looks the same as a delivered
		/// default value.
		/// </summary>
		public T get() {
			if (received.Count > 0) {
				var obj = received[0].data;
				received.RemoveAt(0);
				return obj;
			} else {
				return default(T);
			}
		}

		public void close() {
			con.close();
		}
	}
}
