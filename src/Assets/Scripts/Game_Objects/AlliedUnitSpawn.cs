using UnityEngine;

//Brings in the player's reinforcement units at the position the player picked on the map (UIVisibilityManager's spawn confirm)
public class AlliedUnitSpawn : MonoBehaviour {

	public static AlliedUnitSpawn instance;

	public GameObject playerUnitSpawn;		//a UnitSpawn of the player faction
	public int spawnTierLevel;
	public Vector3 spawnPosition;
	public bool spawnAnPlayerUnit;

	void Awake() {
		instance = this;
	}

	void Update() {
		if (spawnAnPlayerUnit) {
			spawnAnPlayerUnit = false;
			GameObject unitSpawn = Instantiate (playerUnitSpawn, spawnPosition, Quaternion.identity);
			unitSpawn.GetComponent<UnitSpawn> ().spawnTierLevel = spawnTierLevel;
			unitSpawn.GetComponent<UnitSpawn> ().SpawnUnits ();
		}
	}
}
