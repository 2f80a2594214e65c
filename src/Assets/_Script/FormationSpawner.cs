using UnityEngine;

public class FormationSpawner : MonoBehaviour
{
	public SpaceshipAI leaderPrefab;
	public SpaceshipAI memberPrefab;
	public int squadSize;
	public Formation formation;

	void Start()
	{
		// A squad size of zero or less spawns nothing, but the spawner is still destroyed below.
		if(squadSize > 0)
		{
			SpaceshipAI leader = Instantiate(leaderPrefab.gameObject).GetComponent<SpaceshipAI>();
			leader.gameObject.name += " Leader";
			leader.transform.position = transform.position;
			leader.orbitTarget = transform.position;
			leader.transform.SetParent(transform.parent, true);

			formation.AddLeader(leader, true);//adding the leader needs to happen in the method that assigns formation to it, as we can't make prefab variables of members

			for (int i = 1; i < squadSize; i++)//start at 1, as the zeroth is the leader
			{
				SpaceshipAI members = Instantiate(memberPrefab.gameObject).GetComponent<SpaceshipAI>();
				members.gameObject.name += " " + i;
				members.JoinFormation(formation, true);
			}
		}

		// The spawner is one-shot and removes itself after its single Start.
		Destroy(gameObject);
	}
}
