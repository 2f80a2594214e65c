/*
 * Runs a timed storm: Start fades the sprites in, sets the end time from AreaOfEffect's duration
 * and fires the area effect. Update then flashes the "Lightning" child at a random scale, angle
 * and spot until the end time, and then fades out once. While the storm is active it listens on
 * SaveMaster.SaveEvent to record its remaining time and position. It stops listening when the
 * fade-out starts or when the object is destroyed.
 */
using UnityEngine;

public class ElectronicStorm : FadeInOutEvent {

	public float randomLightningTimer = 0;
	public int randomLightningPosX;
	public int randomLightningPosY;
	public float startLightningScale;
	public float randomLightningScale;
	public float randomLightningRotation;
	public float lightningInterval;
	public float randomInterval;

	private bool disappearing = false;

	private GameObject lightning;
	private SpriteRenderer lightningSprite;
	private float stormTime;

	public override void Awake () {
		base.Awake ();
		lightning = transform.Find ("Lightning").gameObject;
		lightningSprite = lightning.transform.GetComponent<SpriteRenderer> ();
		// The lightning stays hidden until the first flash.
		lightningSprite.enabled = false;
	}

	// Use this for initialization
	void Start () {
		SaveMaster.SaveEvent += SaveFunction;
		StartCoroutine (FadeInSprites());
		stormTime = Time.time + GetComponent<AreaOfEffect>().effectDuration;
		GetComponent<AreaOfEffect> ().ExecuteAreaOfEffect ();
	}
	
	// Update is called once per frame
	void Update () {		
		// The timer starts at 0, so the first flash begins on the first frame.
		if (randomLightningTimer <= Time.time && disappearing == false) {
			// The scale falls between start minus twice the range and start. For example, start 1
			// and range 0.2 give a scale from 0.6 to 1.0.
			float tempSize = startLightningScale - randomLightningScale + (Random.Range (-randomLightningScale, randomLightningScale));
			float tempRotation = Random.Range (-randomLightningRotation, randomLightningRotation);
			lightning.transform.localScale = new Vector3(tempSize, tempSize, 1);
			lightning.transform.eulerAngles = new Vector3 (0, 0, tempRotation);
			// The integer Random.Range excludes its upper bound, so the +1 makes the bound
			// inclusive; for example, posX 3 gives a value from -3 to 3.
			int tempX = Random.Range (-randomLightningPosX, randomLightningPosX+1);
			int tempY = Random.Range (-randomLightningPosY, randomLightningPosY+1);
			lightning.transform.localPosition = new Vector3 (tempX, tempY, lightning.transform.position.z);
			lightningSprite.enabled = true;
			// For 0.1 seconds after the timer is reached, the bolt is shown and re-randomized
			// every frame. After that it is hidden and the next flash is set for interval plus or
			// minus randomInterval from now.
			if (Time.time > randomLightningTimer + 0.1f) {
				lightningSprite.enabled = false;
				randomLightningTimer = Time.time + lightningInterval + Random.Range (-randomInterval, randomInterval);
			}
		}

		// Setting disappearing stops both branches, so the fade-out starts only once.
		if (Time.time >= stormTime && disappearing == false) {
			lightningSprite.enabled = false;
			disappearing = true;
			StartCoroutine (FadeOutSprites ());
			SaveMaster.SaveEvent -= SaveFunction;
		}
	}

	/// <summary>
	/// Removing a handler that is no longer subscribed has no effect, so this is harmless after
	/// Update has already removed it.
	/// </summary>
	void OnDestroy() {
		SaveMaster.SaveEvent -= SaveFunction;
	}

	void SaveFunction (object sender, System.EventArgs args) {
		SavedEnvironmentalEvent tempSave = new SavedEnvironmentalEvent ();
		tempSave.randomEventSpecified = transform.GetComponent<RandomEvent> ().randomEventSpecified.ToString ();
		tempSave.eventTimeLeft = stormTime - Time.time;
		tempSave.eventPositionX = transform.position.x;
		tempSave.eventPositionY = transform.position.y;
		tempSave.eventPositionZ = transform.position.z;
		SaveMaster.instance.GetListForScene ().savedEnvironmentalEvents.Add (tempSave);
	}
}
