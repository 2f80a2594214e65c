using UnityEngine;
using LanriTo;

/// <summary>
/// Requests news through AppNewsService with getNews(0,3), waits in Update until isRefreshed, then
/// logs each item's creation time, id, name and text once.
/// </summary>
public class testAppNews : MonoBehaviour {

	AppNewsService news;
	// Use this for initialization
	void Start () {
		string app = "APP_ID_PLACEHOLDER_2";
		string key = "SECRET_KEY_PLACEHOLDER_2";
		
		news = gameObject.AddComponent<AppNewsService>();
		
		news.setApp(app, key);
		news.getNews(0,3);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (news != null) {
			if (news.isRefreshed) {
				
				Debug.Log("news done");
				var list = news.getNewsList;
				
				foreach(var item in list){
					Debug.Log(
						item.created + " " +
						item.id + " " +
						item.name + " " +
						item.text
					);
				}
				
				// Dropping the reference stops the list from being logged again next frame.
				news = null;
			
			}
		
		}
	}
}
