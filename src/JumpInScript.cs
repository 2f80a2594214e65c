/*
 * Drives a faction-tinted jump hole: a black hole sprite that grows from zero to
 * blackHoleMaxScale, spins, and throws random lightning flashes. After secondsToClosing it shrinks
 * back. It is then destroyed or, when pooled, disabled and reported closed to
 * EnemyWaveAIController for its spawn point. Start and OpenHole schedule the first flash and start
 * the Scale coroutine. Update runs the flashes and begins closing once closeJumpHoleTimer passes.
 * The closing flag stops flashes and keeps closing from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpInScript : MonoBehaviour {

    public float blackHoleMaxScale = 0.5f;
    public float growFactor = 0.02f;
    public float rotateZSpeed;
    public bool closeJumpHole;
    public float secondsToClosing;
    public float LightningInterval = 1.5f;
    public float randomInterval = 0.5f;
    public float randomLightningRotation = 120f;
    public float startLightningScale = 1f;
    public float randomLightningScale = 0.3f;

    public GameObject blackHole;
    public GameObject stormCloud;
    public GameObject lightning;

    SpriteRenderer blackHoleSprite;
    SpriteRenderer blackHoleOverlay;
    SpriteRenderer stormCloudSprite;
    SpriteRenderer lightningSprite;

    /// <summary>
    /// Game time of the next flash; each flash lasts until 0.1 s past this value.
    /// </summary>
    public float randomLightningTimer;
    /// <summary>
    /// Absolute game time at which shrinking starts; addTimeToClosing pushes it back.
    /// </summary>
    public float closeJumpHoleTimer;

    /// <summary>
    /// Set once shrinking begins; blocks flashes and a second closing coroutine. OpenHole clears
    /// it.
    /// </summary>
    bool closing;
    public enum SpawnPoint { Spawn1, Spawn2, Spawn3, Spawn4, Spawn5}
    public SpawnPoint spawnPoint;
    public GameController.Faction faction;
    /// <summary>
    /// A pooled hole disables itself and reports closure instead of being destroyed.
    /// </summary>
    public bool pooled;

    void Awake()
    {
        // Expects children named BlackHole (whose first child is the overlay), StormCloud and
        // Lightning. A missing child makes Awake throw.
        blackHole = transform.Find("BlackHole").gameObject;
        stormCloud = transform.Find("StormCloud").gameObject;
        lightning = transform.Find("Lightning").gameObject;

        blackHoleSprite = blackHole.GetComponent<SpriteRenderer>();
        blackHoleOverlay = blackHole.transform.GetChild(0).GetComponent<SpriteRenderer>();

        stormCloudSprite = stormCloud.GetComponent<SpriteRenderer>();

        lightningSprite = lightning.GetComponent<SpriteRenderer>();
    }
    public virtual void Start () {

        SetColorAccordingToFaction();

        closing = false;

        closeJumpHole = false;

        stormCloudSprite.enabled = false;

        lightningSprite.enabled = false;

        // With defaults the next flash comes 1.0 to 2.0 s from now (1.5 ± 0.5).
        randomLightningTimer = Time.time + LightningInterval + Random.Range(-randomInterval, randomInterval);

        // Starts invisible at zero scale; z stays 1.
        blackHole.transform.localScale = new Vector3(0f, 0f, 1f);

        StartCoroutine(Scale(true));

        closeJumpHoleTimer = Time.time + secondsToClosing;
    }

    void Update()
    {
        if (rotateZSpeed > 0)
        {
            blackHole.transform.Rotate(-Vector3.forward * rotateZSpeed * Time.deltaTime);
        }

        // While in the flash window this block runs every frame, re-randomising scale, rotation
        // and position so the bolt flickers. After 0.1 s it is hidden and the next flash is
        // scheduled.
        if((randomLightningTimer <= Time.time) && !closing)
        {
            // With defaults this is 1 - 0.3 + [-0.3, 0.3], a scale between 0.4 and 1.0.
            float randomLightningScaleCalculation = startLightningScale - randomLightningScale + Random.Range(-randomLightningScale, randomLightningScale);
            float lightningRotationCalculation = Random.Range(-randomLightningRotation, randomLightningRotation);
            lightning.transform.localScale = new Vector3(randomLightningScaleCalculation, randomLightningScaleCalculation, 1);
            lightning.transform.eulerAngles = new Vector3(0, 0, lightningRotationCalculation);

            // Offset within ±blackHoleMaxScale of the centre, ±0.5 by default.
            float x = Random.Range(-1f, 1f) * blackHoleMaxScale;
            float y = Random.Range(-1f, 1f) * blackHoleMaxScale;

            lightning.transform.localPosition = new Vector3(x, y, lightning.transform.position.z);

            lightningSprite.enabled = true;

            if (Time.time > randomLightningTimer + 0.1f)
            {
                lightningSprite.enabled = false;

                randomLightningTimer = Time.time + LightningInterval + Random.Range(-randomInterval, randomInterval);
            }
        }

        // Runs once per opening; hides any flash still showing and starts shrinking.
        if(Time.time >= closeJumpHoleTimer && !closing)
        {
            lightningSprite.enabled = false;
            closing = true;
            StartCoroutine(Scale(false));
        }
      
    }

    /// <summary>
    /// Only delays a closing that has not begun. Once closing is true, the timer is no longer read.
    /// </summary>
    public void addTimeToClosing(float seconds)
    {
        closeJumpHoleTimer += seconds;
    }

    /// <summary>
    /// Changes the scale each frame by an amount that grows with elapsed time, so the motion
    /// accelerates. At 60 fps with growFactor 0.02, the scale after n frames is about
    /// 0.00033*n(n+1)/2, reaching 0.5 near frame 54 (about 0.9 s). Shrinking runs at half rate and
    /// takes about 77 frames. The loop ends on the first frame past the limit, so the final scale
    /// can overshoot slightly.
    /// </summary>
    public virtual IEnumerator Scale(bool scaleUp)
    {
        float timer = 0;

        if(scaleUp)
        {
            while (blackHoleMaxScale > blackHole.transform.localScale.x)
            {
                timer += Time.deltaTime;

                blackHole.transform.localScale += (new Vector3(1f, 1f, 0) * timer * growFactor);

                yield return null;
            }
        }
        else
        {
            while (0f < blackHole.transform.localScale.x)
            {
                timer += Time.deltaTime;

                blackHole.transform.localScale -= (new Vector3(1f, 1f, 0) * timer * growFactor * 0.5f);

                yield return null;
            }

            // The spawn state is reported before the object is deactivated.
            if (pooled) RelayJumpHoleClosed();

            // The object is hidden in both cases, and then destroyed only when not pooled.
            gameObject.SetActive(false);
            //Destroy if not pooled.
            if (!pooled)
            {
                Destroy(gameObject);
            }
        }


    }

    /// <summary>
    /// Marks the EnemyWaveAIController state matching this hole's spawnPoint as Closed; each
    /// SpawnPoint value maps to one field.
    /// </summary>
    void RelayJumpHoleClosed()
    {
        if(spawnPoint == SpawnPoint.Spawn1)
        {
            EnemyWaveAIController.instance.spawn1JumpHoleState = EnemyWaveAIController.JumpHoleState.Closed;
        }
        else if (spawnPoint == SpawnPoint.Spawn2)
        {
            EnemyWaveAIController.instance.spawn2JumpHoleState = EnemyWaveAIController.JumpHoleState.Closed;
        }
        else if (spawnPoint == SpawnPoint.Spawn3)
        {
            EnemyWaveAIController.instance.spawn3JumpHoleState = EnemyWaveAIController.JumpHoleState.Closed;
        }
        else if (spawnPoint == SpawnPoint.Spawn4)
        {
            EnemyWaveAIController.instance.spawn4JumpHoleState = EnemyWaveAIController.JumpHoleState.Closed;
        }
        else if (spawnPoint == SpawnPoint.Spawn5)
        {
            EnemyWaveAIController.instance.spawn5JumpHoleState = EnemyWaveAIController.JumpHoleState.Closed;
        }
    }

    /// <summary>
    /// Reopens a pooled hole: clears closing, grows it again from its current scale and schedules a
    /// flash. closeJumpHoleTimer is not changed here, so if it has already passed, the next Update
    /// starts closing again.
    /// </summary>
    public void OpenHole()
    {
        closing = false;
        StartCoroutine(Scale(true));
        randomLightningTimer = Time.time + LightningInterval + Random.Range(-randomInterval, randomInterval);
    }

    /// <summary>
    /// Tints with the colour CapturePointsController holds for this faction. A faction not listed
    /// leaves the sprite colours unchanged.
    /// </summary>
    void SetColorAccordingToFaction()
    {
        if (faction == GameController.Faction.Schillae)
        {
            SetColorForSelectSprites(CapturePointsController.instance.schillaeColor);
        }
        else if (faction == GameController.Faction.Trolgar)
        {
            SetColorForSelectSprites(CapturePointsController.instance.trolgarColor);
        }
        else if (faction == GameController.Faction.Celestial)
        {
            SetColorForSelectSprites(CapturePointsController.instance.celestialColor);
        }
        else if (faction == GameController.Faction.Wanderer)
        {
            SetColorForSelectSprites(CapturePointsController.instance.wandererColor);
        }
        else if (faction == GameController.Faction.Unknown)
        {
            SetColorForSelectSprites(CapturePointsController.instance.unknownColor);
        }
        else if (faction == GameController.Faction.Guardian)
        {
            SetColorForSelectSprites(CapturePointsController.instance.guardianColor);
        }
        else if (faction == GameController.Faction.Player)
        {
            SetColorForSelectSprites(CapturePointsController.instance.playerColor);
        }
    }

    /// <summary>
    /// Alternative tint taken from the map background's unit tint; subclasses may override it.
    /// </summary>
    public virtual void SetColorAccordingToMapUnitTint()
    {
        SetColorForSelectSprites(BackgroundController.instance.unitTintColor);
    }

    /// <summary>
    /// Applies one colour to all four sprites, including the black hole overlay.
    /// </summary>
    void SetColorForSelectSprites(Color32 colorToSet)
    {
        blackHoleSprite.color = colorToSet;
        blackHoleOverlay.color = colorToSet;
        stormCloudSprite.color = colorToSet;
        lightningSprite.color = colorToSet;
    }
}
