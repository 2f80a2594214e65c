/*
 * Turns a one-time pickup into cash and upgrade points for the faction of the first ship that
 * touches it. Start rolls the stash's value and joins the save event. The first qualifying trigger
 * contact pays out through GiveResourcesToFaction and GenerateResources, then plays the opening
 * animation and spawns an explosion and two short particle bursts at the box. On each save, the
 * stash records its event kind and position.
 */
using UnityEngine;

public class ResourceStash : MonoBehaviour {

	public float cashValue;
	public float upgradePointValue;

	public GameObject stashExplosion;
	public GameObject boxSprites;
	public GameObject surroundingSprites;
	public GameObject cashResourceEffect;
	public GameObject upgradeResourceEffect;

	private bool isTriggered = false;
	private Animator stashAnimator;

	void Awake() {
		stashAnimator = GetComponent<Animator>();
	}
	void Start() {
		// Subscribing here and unsubscribing in OnDestroy stops the static SaveEvent from calling
		// into a destroyed stash.
		SaveMaster.SaveEvent += SaveFunction;

		// rand lies between 1.5 and 3.0, so a roll of 0.5 gives 1500 cash and 45 upgrade points,
		// and a roll of 1.0 gives 3000 and 90. The int casts drop any fraction even though the
		// fields are float.
		float rand = UnityEngine.Random.Range(0.5f, 1.0f) * 3;
		cashValue = (int)(1000 * rand);
		upgradePointValue = (int)(30 * rand);
	}

	void OnTriggerEnter2D(Collider2D other) {
		// isTriggered limits the payout and effects to the first qualifying contact.
		if(isTriggered == true) {
			return;
		}
		// The collider needs a parent not tagged "Fighter" and a ShipUnit on its own object. The
		// parent null test comes first, so the tag is never read from a missing parent.
		if(other.transform.parent != null && other.transform.parent.tag != "Fighter" && other.GetComponent<ShipUnit>() != null) {
			isTriggered = true;
			GiveResourcesToFaction(other.GetComponent<ShipUnit>().faction);
			stashAnimator.SetTrigger("isTriggered");
			GameObject stashExpl = Instantiate(stashExplosion);
			stashExpl.transform.position = boxSprites.transform.position;

			// Each effect is instantiated and kept inactive while its main module is set to one
			// non-looping 0.2-second run. It is moved to the box, and both effects are activated
			// together at the end.
			GameObject newCashEffect = Instantiate(cashResourceEffect);
			newCashEffect.SetActive(false);
			ParticleSystem cashParticles = newCashEffect.GetComponent<ParticleSystem>();
			ParticleSystem.MainModule cashMain = cashParticles.main;
			cashMain.loop = false;
			cashMain.duration = 0.2f;
			newCashEffect.transform.position = boxSprites.transform.position;

			GameObject newUpgradeEffect = Instantiate(upgradeResourceEffect);
			newUpgradeEffect.SetActive(false);
			ParticleSystem upgradeParticles = newUpgradeEffect.GetComponent<ParticleSystem>();
			ParticleSystem.MainModule upgradeMain = upgradeParticles.main;
			upgradeMain.loop = false;
			upgradeMain.duration = 0.2f;
			newUpgradeEffect.transform.position = boxSprites.transform.position;

			newCashEffect.SetActive(true);
			newUpgradeEffect.SetActive(true);
		}
	}

	void GiveResourcesToFaction(GameController.Faction faction) {
		if(AIController.instance != null) {
			// Payment is made once per base whose ShipAI faction matches: a faction with no base
			// gets nothing, and a faction with two bases is paid twice.
			for(int i = 0; i < AIController.instance.factionBases.Count; i++) {
				if(faction == AIController.instance.factionBases[i].GetComponent<ShipAI>().faction) {
					GenerateResources(faction);
				}
			}
		}
	}

	void GenerateResources(GameController.Faction faction) {
		// The player's totals take int-cast values, while the AI controllers take the float values
		// directly. A faction whose controller is null receives nothing.
		if(faction == GameController.Faction.Player) {
			GameController.instance.localPlayerData.currentCash = GameController.instance.localPlayerData.currentCash + (int)cashValue;
			GameController.instance.localPlayerData.currentUpgradePoints = GameController.instance.localPlayerData.currentUpgradePoints + (int)upgradePointValue;
			if(LevelData.instance != null) {
				// Only cash counts toward scrapCollected, and only when a LevelData instance
				// exists.
				LevelData.instance.scrapCollected = LevelData.instance.scrapCollected + (int)cashValue;
			}
		} else if(faction == GameController.Faction.Schillae) {
			if(AIController.instance.schillaeAIController != null) {
				AIController.instance.schillaeAIController.cash = AIController.instance.schillaeAIController.cash + cashValue;
				AIController.instance.schillaeAIController.upgradePoints = AIController.instance.schillaeAIController.upgradePoints + upgradePointValue;
			}
		} else if(faction == GameController.Faction.Trolgar) {
			if(AIController.instance.trolgarAIController != null) {
				AIController.instance.trolgarAIController.cash = AIController.instance.trolgarAIController.cash + cashValue;
				AIController.instance.trolgarAIController.upgradePoints = AIController.instance.trolgarAIController.upgradePoints + upgradePointValue;
			}
		} else if(faction == GameController.Faction.Celestial) {
			if(AIController.instance.celestialAIController != null) {
				AIController.instance.celestialAIController.cash = AIController.instance.celestialAIController.cash + cashValue;
				AIController.instance.celestialAIController.upgradePoints = AIController.instance.celestialAIController.upgradePoints + upgradePointValue;
			}
		} else if(faction == GameController.Faction.Unknown) {
			if(AIController.instance.unknownAIController != null) {
				AIController.instance.unknownAIController.cash = AIController.instance.unknownAIController.cash + cashValue;
				AIController.instance.unknownAIController.upgradePoints = AIController.instance.unknownAIController.upgradePoints + upgradePointValue;
			}
		} else if(faction == GameController.Faction.Wanderer) {
			if(AIController.instance.wandererAIController != null) {
				AIController.instance.wandererAIController.cash = AIController.instance.wandererAIController.cash + cashValue;
				AIController.instance.wandererAIController.upgradePoints = AIController.instance.wandererAIController.upgradePoints + upgradePointValue;
			}
		} else if(faction == GameController.Faction.Guardian) {
			if(AIController.instance.guardianAIController != null) {
				AIController.instance.guardianAIController.cash = AIController.instance.guardianAIController.cash + cashValue;
				AIController.instance.guardianAIController.upgradePoints = AIController.instance.guardianAIController.upgradePoints + upgradePointValue;
			}
		}
	}

	void OnDestroy() {
		SaveMaster.SaveEvent -= SaveFunction;
	}

	void SaveFunction(object sender, System.EventArgs args) {
		SavedResourceEvent srEvent = new SavedResourceEvent();
		// Each save appends one record to the current scene's list, holding the RandomEvent
		// setting as text plus the world position. A RandomEvent component must be on this object.
		srEvent.randomEventSpecified = transform.GetComponent<RandomEvent>().randomEventSpecified.ToString();
		srEvent.eventPositionX = transform.position.x;
		srEvent.eventPositionY = transform.position.y;
		srEvent.eventPositionZ = transform.position.z;
		SaveMaster.instance.GetListForScene().savedResourceEvents.Add(srEvent);
	}
}
