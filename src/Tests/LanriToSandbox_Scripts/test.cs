using UnityEngine;
using LanriTo;

/// <summary>
/// Runs a two-player latency test over the lobby: Start requests a room, onConnection wraps the
/// match connection in ReliableCommunication, and the player with the nick desktop sends the first
/// message. Each side then answers every received message with the counter raised, stamping its own
/// send-time field. Update pumps com and handles at most one message per frame.
/// </summary>
public class test : MonoBehaviour, LobbyClient.Callback {

	public string nick;
	
	/// <summary>
	/// Carries the counter, a text, and each side's last send time in milliseconds.
	/// </summary>
	[System.Serializable]
	public class SerializeTest{
		public int a;
		public string b;
		public long android;
		public long desktop;
	}
	
	private ReliableCommunication<SerializeTest> com;

	public void onConnection(MatchConnection con) {
		com = new ReliableCommunication<SerializeTest>(con);
		Debug.Log("connection received");
		if(nick == "desktop"){
			SerializeTest st = new SerializeTest();
			st.a = 1;
			st.b = string.Empty;
			sendTest(st);
			
		}
	}

	public void onJoin(MatchConnection.Player player) {
		Debug.Log("player " + player.nick + " joined");
	}

	public void onLeave(MatchConnection.Player player) {
		Debug.Log("player " + player.nick + " left");
		com.close();
	}
	
	public void onTimeout(MatchConnection.Player player){
		Debug.Log("player " + player.nick + " timedout");
		com.close();
	}

	public void onFailed() {
		Debug.Log("lobby service failed");
	}


	void Start () {
		
		string app = "APP_ID_PLACEHOLDER_1";
		string key = "SECRET_KEY_PLACEHOLDER_1";
		
		LobbyClient lobby = gameObject.AddComponent<LobbyClient>();
		lobby.setRegion(Backend.Region.Europe);
		lobby.publicKey = app;
		lobby.secretKey = key;
		lobby.setNick(nick);
		bool sameRoom = true;
		lobby.requestRoom(2, 50, 5, sameRoom, this);
	}
	
	private void sendTest(SerializeTest t){
		if (nick == "desktop") {
			t.desktop = Utils.CurrentTimeMillis ();
		} else {
			t.android = Utils.CurrentTimeMillis();
		}
		com.send(t);
	}
	
	void OnApplicationQuit(){
		if (com != null) {
			com.close();
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKey(KeyCode.Escape)) {
			Debug.Log("exit");
			Application.Quit();
		}
		
		// Nothing to pump until onConnection has set com.
		if (com == null) {
			return;
		}
		
		com.update ();
		SerializeTest t = com.get();
		if (t != null) {
			long time = Utils.CurrentTimeMillis ();
			long snd;
			if (nick == "desktop") {
				snd = t.desktop;
			} else {
				snd = t.android;
			}
			// Round trip since this side last sent, as its own field comes back unchanged: sent at
			// 1000, received at 1080 gives 80 ms.
			long latency = time - snd;

			Debug.Log(t.a + " " + t.b + " latency:" + latency + " ms");
			int count = ++t.a;
			string name = "incremented by " + nick;
			SerializeTest nt = new SerializeTest();
			nt.a = count;
			nt.b = name;
			nt.desktop = t.desktop;
			nt.android = t.android;
			sendTest(nt);
		}
		
	}
}
