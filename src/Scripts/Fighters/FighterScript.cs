/*
 * Runs a fighter's health, damage, death, spawn growth and saving, from a ShipUnit on a child of
 * the fighter's root object. Awake wires up shared managers, turret slots, sprites and the engine,
 * and notes whether the root carries a HealthCanvas; Start then fetches the hull and shield
 * sliders. Damage lowers hullAmount and calls ExplodeShip at zero. ExplodeShip removes the fighter
 * from the scanner and its hangar, spawns effects and drops, and destroys the root. SaveFunction
 * writes the fighter, its AI state and its engine angle to the scene's save list.
 */
using UnityEngine;
using System.Collections;

public class FighterScript : ShipUnit {

	Vector3 localDirection;
	Vector3 lastPosition;

	public GameObject parentHangar;
	public bool hasHealthCanvas;


	public override void Awake() {
		// Uses the static instance when it is set, and otherwise falls back to a scene search by
		// object name.
		if (BoltPoolManager.instance == null) {
			boltPoolManagerScript = GameObject.Find ("BoltPoolManager").GetComponent<BoltPoolManager> ();
		} else {
			boltPoolManagerScript = BoltPoolManager.instance;
		}
		if (GameUnitsScanner.instance == null) {
			gameUnitsScanner = GameObject.Find ("GameController").GetComponent<GameUnitsScanner> ();
		} else {
			gameUnitsScanner = GameUnitsScanner.instance;
		}
		SetUpSlotPositions ();
		lockTurretRotationToSprite = true;
		PopulateTurretSlots ();

		hullAmount = maxHullAmount;
		shieldAmount = maxShieldAmount;
		AddShipSpritesToList ();
		TintLaserTurrets ();

		if (transform.Find ("Engine") != null) {
			engine = transform.Find ("Engine").gameObject;
		}
		growFactor = 0.1f;
		AddShipSpritesToList ();

		unitRevealer = transform.parent.GetComponent<Revealer> ();

		startLocalRotationZ = transform.localEulerAngles.z;

		// Only the flag is set here; the canvas and its sliders are fetched in Start.
		if (transform.parent.Find ("HealthCanvas") != null) {
			hasHealthCanvas = true;
		}

		if (faction != GameController.Faction.Player) {
			PopulateTurretSlots();
		}
	}

	public override void Start() {
		base.Start ();

		if (hasHealthCanvas) {
			healthCanvas = transform.parent.Find ("HealthCanvas").gameObject;

			hullBar = healthCanvas.transform.Find ("HullBar").gameObject.GetComponent<UnityEngine.UI.Slider> ();
			shieldBar = healthCanvas.transform.Find ("ShieldBar").gameObject.GetComponent<UnityEngine.UI.Slider> ();

			SetUpHealthBars ();
		}
	}

	public override void SetUpHealthBars () {
		if (healthCanvas == null) {
			return;
		}

		hullBar.interactable = false;
		hullBar.transform.Find ("Fill Area").Find ("Fill").GetComponent<UnityEngine.UI.Image> ().raycastTarget = false;
		healthCanvas.GetComponent<HealthBarControllerScript> ().isClone = isClone;

		hullBar.value = hullAmount / maxHullAmount;

		// The reciprocal is cached so later updates can multiply. For example, a max hull of 200
		// gives 0.005, so 150 hull shows 0.75.
		hullBarRatio = 1.0f / maxHullAmount;
	}

	public override void TakeDamage (float hullDamage) {
		hullAmount -= hullDamage;

		if (hullAmount <= 0.0f)	{
			ExplodeShip ();
		}

		if (hasHealthCanvas && hullBar != null) {
			hullBar.value = hullAmount * hullBarRatio;
		}
	}

	/// <summary>
	/// Applies the damage in 10 equal ticks spread over the given time; for example, 50 over 2 s is
	/// 5 every 0.2 s. The hull bar updates only after the last tick.
	/// </summary>
	public override IEnumerator TakeDamageOverTime(float hullDamage, float time) {
		int loopCount = 0;
		while (loopCount < 10) {
			hullAmount -= hullDamage / 10.0f;

			loopCount++;

			if (hullAmount <= 0.0f)	{
				ExplodeShip ();
			}

			yield return new WaitForSeconds(time / 10.0f);
		}

		if (hasHealthCanvas && hullBar != null) {
			hullBar.value = hullAmount * hullBarRatio;
		}
	}

	public override IEnumerator TakeDamageOverTimeShieldPenetrating(float hullDamage, float shieldDamage, float time) {
		int loopCount = 0;
		while (loopCount < 10) {
			hullAmount -= hullDamage / 10.0f;
			shieldAmount -= shieldDamage / 10.0f;

			if (hullAmount <= 0.0f)	{
				ExplodeShip ();
			}

			yield return new WaitForSeconds(time / 10.0f);
			loopCount++;
		}
	}

	public override void ExplodeShip () {
		// Once isExploding is set, repeated calls return at once, such as those from later
		// damage-over-time ticks that still find hull at or below zero.
		if (isExploding) {
			return;
		}
		isExploding = true;
		//Remove ship from the current and room units lists along with the revealer
		gameUnitsScanner.RemoveUnit(transform.parent.gameObject);
		//Remove ship from the fighter list of the hangar, to make new launches
		RemoveFromParentHangarList();
		//Explosion effect
		AddShipExplosion();

		DropResources (dropScrapBits, dropUpgrBits, cashValue, upgradeValue);

		Destroy (transform.parent.gameObject);

		// Only non-player fighters count toward the level's destroyed tally.
		if (LevelData.instance != null && faction != GameController.Faction.Player) {
			LevelData.instance.fightersDestroyed++;
		}
	}

	public override void AddShipExplosion () {
		GameObject explosion = Object.Instantiate(Resources.Load("Explosions/Explosion2") as GameObject);
		explosion.transform.position = transform.position;
		explosion.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);

		PlayExplosionSound ();
	}

	public void RemoveFromParentHangarList () {
		if (parentHangar != null) {
			parentHangar.GetComponent<Hangar> ().hangarFighters.Remove (transform.parent.gameObject);
		}
	}

	public override IEnumerator Scale () {
		transform.localScale = new Vector3 (0.1f, 0.1f, 1.0f);
		float timer = 0.0f;
		// Growth speeds up because each frame adds the running time multiplied by growFactor. For
		// example, with growFactor 0.1 at 60 fps, the first frame adds about 0.0017 and later
		// frames add more, until x reaches maxScaleSize. The health canvas is shown only after
		// that.
		while (maxScaleSize > transform.localScale.x) {
			timer += Time.deltaTime;
			transform.localScale += new Vector3 (1.0f, 1.0f, 1.0f) * timer * growFactor;
			yield return null;
		}

		if (hasHealthCanvas) {
			healthCanvas.SetActive (true);
		}
	}

	public override void OnDestroy () {
		if (parentHangar != null && transform.parent.tag == "Boarder") {
			parentHangar.GetComponent<Hangar> ().hangarFocusTarget = null;
		}

		// Unsubscribing stops the save event from calling SaveFunction on a fighter that is being
		// destroyed.
		SaveMaster.SaveEvent -= SaveFunction;
	}

	public override void SaveFunction (object sender, System.EventArgs args) {
		SavedFighter shipEntity = new SavedFighter ();

		// Position and rotation are taken from the root object, which is what ExplodeShip destroys
		// and the scanner tracks.
		shipEntity.objectName = transform.parent.name;
		shipEntity.faction = faction.ToString ();
		shipEntity.positionX = transform.parent.position.x;
		shipEntity.positionY = transform.parent.position.y;
		shipEntity.positionZ = transform.parent.position.z;
		shipEntity.rotationZ = transform.parent.rotation.eulerAngles.z;
		shipEntity.hullAmount = hullAmount;
		shipEntity.shieldAmount = shieldAmount;
		shipEntity.maxHullAmount = maxHullAmount;
		shipEntity.maxShieldAmount = maxShieldAmount;
		shipEntity.maxHullAmountOriginal = maxHullAmountOriginal;
		shipEntity.maxShieldAmountOriginal = maxShieldAmountOriginal;
		shipEntity.cost = cost;
		shipEntity.originalCost = originalCost;
		shipEntity.amountMarines = amountMarines;
		shipEntity.amountMarinesOriginal = amountMarinesOriginal;

		// The home hangar and the target are stored by GetInstanceID, and only when they are set.
		if (transform.parent.GetComponent<ShipAI> ().home != null) {
			shipEntity.homeHangarInstanceID = transform.parent.GetComponent<ShipAI> ().home.GetInstanceID ();
		}

		if (transform.parent.GetComponent<ShipAI> ().targetShip != null) {
			shipEntity.targetShipUnitID = transform.parent.GetComponent<ShipAI> ().targetShip.GetInstanceID ();
		}

		ShipAI thisShipAI = transform.parent.GetComponent<ShipAI> ();

		shipEntity.shipAIshipBehavior = thisShipAI.shipBehavior.ToString();
		shipEntity.shipAIshipAttackBehavior = thisShipAI.shipAttackBehavior.ToString();
		shipEntity.shipAIshipTargetBehavior = thisShipAI.shipTargetBehavior.ToString();
		shipEntity.shipAIShipState = thisShipAI.shipState.ToString();

		// Saves the engine's angle together with originalValuesSet, which lets
		// EngineExhaustScript.Start keep that angle instead of recomputing it.
		if (engine != null && engine.GetComponent<EngineExhaustScript> () != null) {
			shipEntity.engineOriginalRotation = engine.GetComponent<EngineExhaustScript> ().engineOriginalRotation;
			shipEntity.originalValuesSet = engine.GetComponent<EngineExhaustScript> ().originalValuesSet;
		}

		SaveMaster.instance.GetListForScene().savedFighters.Add(shipEntity);
	}
}
