using UnityEngine;

//returns any object leaving this trigger to the boltPool
public class cleanUP : MonoBehaviour {

	private BoltPoolManager boltPoolManagerScript;
	private GameController gameController;

	void Awake () {
		boltPoolManagerScript = GameObject.Find ("BoltPoolManager").GetComponent<BoltPoolManager> ();
	}

	void OnTriggerExit2D (Collider2D other) {
		boltPoolManagerScript.returnGameObject (other.gameObject);
	}
}
