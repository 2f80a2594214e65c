using UnityEngine;
using System.Collections.Generic;
using LanriTo;

/// <summary>
/// Exercises the Leaderboard component: Start sets credentials, submits four scores, one under a
/// non-ASCII name, then requests one player's score, a range of scores and two name checks. Update
/// polls each returned handle and logs its result once isDone is set.
/// </summary>
public class TestLeaderBoard : MonoBehaviour {

	private Leaderboard leaderboard;
	
	/// <summary>
	/// Each handle is set to null after logging, so its result prints once and later frames skip
	/// it.
	/// </summary>
	Leaderboard.Scoring score;
	Leaderboard.Range range;
	Leaderboard.NameCheck nameCheck1;
	Leaderboard.NameCheck nameCheck2;
	
	
	
	void Start () {
		
		string app = "APP_ID_PLACEHOLDER_1";
		string key = "SECRET_KEY_PLACEHOLDER_1";
		
		leaderboard = gameObject.AddComponent<Leaderboard>();
		
		leaderboard.setApp(app, key);
		
		leaderboard.addScore("player1", 12, "test");
		leaderboard.addScore("player4", 122, "test");
		leaderboard.addScore("player2", 1332, "test");
		leaderboard.addScore("unity€äöå1", 11232, "test");	
		
		// Queries are issued right after the submissions without waiting, so their results may not
		// yet include those scores.
		score = leaderboard.get("player1", Leaderboard.Type.Daily, "0", "test");
		range = leaderboard.range(Leaderboard.Type.Alltime, "-1", 0, 10, "test");
		
		nameCheck1 = leaderboard.playerExists("player1", "test");
		nameCheck2 = leaderboard.playerExists("slayer1", "test");
	}
	
	// Update is called once per frame
	void Update () {
		
		if (nameCheck1 != null) {
			
			if (nameCheck1.isDone) {
				Debug.Log("player " + nameCheck1.player + " exists:" + nameCheck1.Exists);
				nameCheck1 = null;
			}	
		}
		
		if (nameCheck2 != null) {
			
			if (nameCheck2.isDone) {
				Debug.Log("player " + nameCheck2.player + " exists:" + nameCheck2.Exists);
				nameCheck2 = null;
			}	
		}
		
		if (score != null && score.isDone) {
			Debug.Log("rank:" + 
				score.Rank + " " + 
				score.Name + " " +
				score.Score);
			score = null;
		}
		
		if (range != null && range.isDone) {
			List<Leaderboard.Scoring> list = range.Scores;
			foreach (var s in list) {
				Debug.Log("rank:" + 
					s.Rank + " " + 
					s.Name + " " +
					s.Score);
			}
			range = null;
		}
	}
}
