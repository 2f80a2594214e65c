/*
 * Manages a ship's shield points: hostile projectiles and lasers lower them, friendly healing
 * lasers raise shield or hull, and after a pause they recharge. The level is shown on a slider and
 * as the alpha of two shield sprites plus optional child sprites. Awake gathers references from
 * the hierarchy, Start copies faction and shield values from the parent ShipUnit, and Update
 * writes shieldAmount back to it every frame. Each hostile hit pushes startRechargingShield
 * forward, and Update recharges only once Time.time passes it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShieldScript : MonoBehaviour
{
	public GameController.Faction faction;
	public GameObject healthCanvas;
	public float shieldRechargeBufferTime;
	public float rechargePerSecond;
	
	public bool isCloaked = false;
	
	GameObject shieldLeft;
	GameObject shieldRight;

	SpriteRenderer leftShieldSprite;
	SpriteRenderer leftshieldExtraSprite;
	SpriteRenderer rightShieldSprite;
	SpriteRenderer rightShieldExtraSprite;

	BoltPoolManager boltPoolManagerScript;
	ShipUnit shipUnitScript;

	Slider shieldBar;

	public float shieldAmount;
	public float maxShieldAmount;
	
	/// <summary>
	/// Converts shield points to slider value and alpha; at 0.01, 50 points give 0.5.
	/// </summary>
	float shieldBarRatio;

	Color colorLeft;
	Color colorRight;

	/// <summary>
	/// Time.time before which recharge is paused; starts at 0.
	/// </summary>
	float startRechargingShield;

	public List<SpriteRenderer> shieldSprites;

	Revealer unitRevealer;
	
	void Awake()
	{
		shieldSprites = new List<SpriteRenderer>();

		unitRevealer = transform.parent.parent.GetComponent<Revealer>();

		shieldLeft = transform.Find("ShieldLeft").gameObject;
		shieldRight = transform.Find("ShieldRight").gameObject;
		
		boltPoolManagerScript = GameObject.Find("BoltPoolManager").GetComponent<BoltPoolManager>();
		shipUnitScript = transform.parent.GetComponent<ShipUnit>();
		
		shieldBar = healthCanvas.transform.Find("ShieldBar").gameObject.GetComponent<Slider>();

		leftShieldSprite = shieldLeft.GetComponent<SpriteRenderer>();
		rightShieldSprite = shieldRight.GetComponent<SpriteRenderer>();
		
		colorLeft = leftShieldSprite.color;
		colorRight = rightShieldSprite.color;
		
		// The extra sprite is the optional first child; later colour updates repeat this
		// child-count test.
		if(shieldLeft.transform.childCount > 0)
		{
			leftshieldExtraSprite = shieldLeft.transform.GetChild(0).GetComponent<SpriteRenderer>();
		}

		if(shieldRight.transform.childCount > 0)
		{
			rightShieldExtraSprite = shieldRight.transform.GetChild(0).GetComponent<SpriteRenderer>();
		}
		
		AddSpritesToList();
	}
		
	void Start()
	{
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.layer = 2;

		faction = shipUnitScript.faction;
		shieldAmount = shipUnitScript.shieldAmount;
		maxShieldAmount = shipUnitScript.maxShieldAmount;
		shieldBarRatio = shipUnitScript.shieldBarRatio;

		// Overrides inspector values with a 6 s buffer and 10 points per second.
		SetShieldStartSettings();

		// Without its own collider and body, this object gets no trigger callbacks; hits are
		// processed when CheckHit is called.
		if (transform.GetComponent<BoxCollider2D>() != null)
		{
			Destroy(transform.GetComponent<BoxCollider2D>());
		}
		if (transform.GetComponent<Rigidbody2D>() != null)
		{
			Destroy(transform.GetComponent<Rigidbody2D>());
		}
	}

	void Update()
	{
		// Pushed every frame, so this component's value overrides the ship's.
		shipUnitScript.shieldAmount = shieldAmount;

		if(shieldAmount > 0 && unitRevealer.isRevealedGraphically)
		{
			PingPongShields();
		}
		
		// A hit at 10 s with a 6 s buffer allows recharge from 16 s.
		if(Time.time > startRechargingShield)
		{
			if(shieldAmount < maxShieldAmount)
			{
				RechargeShields();
			}
		}
	}
	
	public void CheckHit(Collider2D other)
	{
		GameObject weapon = other.gameObject;

		// Friendly or allied bolts return early and are not pooled; hostile ones go back to the
		// pool after their effect.
		if(other.tag == "Projectile")
		{
			ProjectileScript boltScript = weapon.GetComponent<ProjectileScript>();
		
			if(boltScript.faction != faction && !GameController.instance.AlliancesCheck(faction, boltScript.faction))
			{
				startRechargingShield = Time.time + shieldRechargeBufferTime;
				
				if(boltScript.boltExplosion != null)
				{
					// Loaded from Resources/Explosions by the name of the bolt's boltExplosion,
					// placed at the bolt and turned to its impact angle.
					GameObject explosion = Instantiate(Resources.Load("Explosions/" + boltScript.boltExplosion.name)) as GameObject;
					
					explosion.transform.eulerAngles = new Vector3(0,0,boltScript.impactZRotation);
					explosion.transform.position = other.transform.position;
				}
				
				if(boltScript.hasAOE)
				{
					boltScript.ActivateAreaOfEffect();
				}
				else
				{
					TakeDamage(boltScript.shieldDamage);
				}

				shipUnitScript.SetSituationMessage();
			}
			else
			{
				return;
			}

			boltPoolManagerScript.returnGameObject(other.gameObject);

		}
		else if(other.tag == "LaserHitPoint")
		{
			Laser laserScript = weapon.transform.parent.GetComponent<Laser>();

			LaserHitPointScript targetHitPointTag = weapon.GetComponent<LaserHitPointScript>();
			
			if(laserScript.turretType == Turret.TurretType.Damage)
			{
				// A hit point aimed at another unit is ignored; one with no target applies here.
				if(targetHitPointTag.targetUnit != null && targetHitPointTag.targetUnit != transform.parent.parent.gameObject)
				{
					return;
				}

				if(targetHitPointTag.faction != faction && !GameController.instance.AlliancesCheck(faction, targetHitPointTag.faction))
				{
					Coroutine tempCoRoutine = StartCoroutine(TakeDamageOverTime(laserScript.shieldDamage, laserScript.hullDamage, laserScript.fireLength));
					
					shipUnitScript.SetSituationMessage();

					weapon.SetActive(false);

				}
			}
			else if(weapon.transform.parent.GetComponent<Laser>().turretType == Turret.TurretType.Healing)
			{
				if(targetHitPointTag.targetUnit != null && targetHitPointTag.targetUnit != transform.parent.parent.gameObject)
				{
					return;
				}

				if(targetHitPointTag.faction == faction || GameController.instance.AlliancesCheck(faction, targetHitPointTag.faction))
				{
					// Runs on this component, so StopAllCoroutines in TakeDamageOverTime also ends
					// this hull heal.
					StartCoroutine(shipUnitScript.HealHullOverTime(laserScript.hullDamage, laserScript.fireLength));

					weapon.SetActive(false);
				}
			}
			else if(weapon.transform.parent.GetComponent<Laser>().turretType == Turret.TurretType.HealingShield)
			{
				if(targetHitPointTag.targetUnit != null && targetHitPointTag.targetUnit != transform.parent.parent.gameObject)
				{
					return;
				}

				if(targetHitPointTag.faction == faction || GameController.instance.AlliancesCheck(faction, targetHitPointTag.faction))
				{
					Coroutine tempCoRoutine = StartCoroutine(HealOverTime(laserScript.shieldDamage, laserScript.fireLength));

					weapon.SetActive(false);
				}
			}	
		}
	}

	public void TakeDamage(float shieldDamage)
	{
		// Example: 30 shield and 50 damage gives -20, which is shown on the bar and then clamped
		// to 0 with the sprites hidden.
		if(shieldAmount > 0)
		{
			shieldAmount -= shieldDamage;

			startRechargingShield = Time.time + shieldRechargeBufferTime;
		}
		
		shieldBar.value = shieldBarRatio * shieldAmount;

		UpdateIndividualShield();

		if(shieldAmount <= 0)
		{
			shieldAmount = 0;

			HideShields();
		}

	}
	
	public IEnumerator TakeDamageOverTime(float shieldDamage, float hullDamage, float time)
	{	
		// Recharge waits out the whole effect plus the buffer: 2 s with a 6 s buffer pauses it for
		// 8 s.
		startRechargingShield = Time.time + shieldRechargeBufferTime + time;

		int loopCount = 0;
		
		// Damage lands in 20 ticks, each time/20 apart; for example, 100 over 2 s is 5 every 0.1
		// s. The counter only advances while shield remains.
		while(loopCount < 20)
		{
			if(shieldAmount > 0)
			{
				shieldAmount -= (shieldDamage / 20);
	
				if(shieldAmount < 0)
				{
					shieldAmount = 0;
				}

				shieldBar.value = shieldAmount * shieldBarRatio;
				
				UpdateIndividualShield();

				loopCount ++;
			}

			if(shieldAmount <= 0)
			{
				shieldAmount = 0;

				HideShields();

				// Ends every coroutine on this component, including other damage and heal effects;
				// this one stops at its next yield.
				this.StopAllCoroutines();
			}
		
			yield return new WaitForSeconds(time / 20f);
		}
	}

	public IEnumerator HealOverTime(float shieldDamage, float time)
	{	
		int loopCount = 0;
		
		while(loopCount < 20)
		{
			// The check comes before the add, so the last tick can push the value above
			// maxShieldAmount; healing leaves the recharge pause alone.
			if(shieldAmount < maxShieldAmount)
			{
				shieldAmount += (shieldDamage / 20);
			}
			
			shieldBar.value = shieldAmount * shieldBarRatio;
			
			UpdateIndividualShield();

			loopCount ++;
			
			yield return new WaitForSeconds(time / 20f);
		}
	}

	public void DelayedShieldDamage(float shieldDamage, float time)
	{
		StartCoroutine(TakeDamageOverTime(shieldDamage, 0, time));
	}

	void SetShieldStartSettings()
	{
		shieldRechargeBufferTime = 6f;
		rechargePerSecond = 10;
	}

	void RechargeShields()
	{
		// At 10 per second, the shield refills from 0 to 100 in 10 s after the pause.
		shieldAmount += (Time.deltaTime * rechargePerSecond);

		shieldBar.value = shieldBarRatio * shieldAmount;

		UpdateIndividualShield();
	}

	
	void UpdateIndividualShield()
	{
		Color tempColorLeft = leftShieldSprite.color;
		Color tempColorRight = rightShieldSprite.color;

		tempColorLeft.a = shieldAmount * shieldBarRatio;
		tempColorRight.a = shieldAmount * shieldBarRatio;

		leftShieldSprite.color = tempColorLeft;
		rightShieldSprite.color = tempColorRight;
		
		if(shieldLeft.transform.childCount > 0)
		{
			leftshieldExtraSprite.color = tempColorLeft;
		}
		
		if(shieldRight.transform.childCount > 0)
		{
			rightShieldExtraSprite.color = tempColorRight;
		}
	}
	
	void PingPongShields()
	{
        // PingPong swings from 0 to 0.2 and back every 2 s, so alpha pulses up to 0.2 below the
        // fill value. On frames where Update then recharges, UpdateIndividualShield resets the
        // alpha to the flat value.
        colorLeft.a = Mathf.PingPong(Time.time * 0.2f, 0.2f) - 0.2f + (shieldAmount * shieldBarRatio);
        colorRight.a = Mathf.PingPong(Time.time * 0.2f, 0.2f) - 0.2f + (shieldAmount * shieldBarRatio);
		
		leftShieldSprite.color = colorLeft;
		rightShieldSprite.color = colorRight;
		
		if(shieldLeft.transform.childCount > 0)
		{
			leftshieldExtraSprite.color = colorLeft;
		}
		
		if(shieldRight.transform.childCount > 0)
		{
			rightShieldExtraSprite.color = colorRight;
		}
	}

	void HideShields()
	{
		// Only the main sprites are zeroed; extra child sprites keep their last colour.
		Color tempColorLeft = leftShieldSprite.color;
		Color tempColorRight = rightShieldSprite.color;
		
		tempColorLeft.a = 0;
		tempColorRight.a = 0;
		leftShieldSprite.color = tempColorLeft;
		rightShieldSprite.color = tempColorRight;
	}

	/// <summary>
	/// Start copies these values once, so call this after the ship's maximum or ratio changes.
	/// </summary>
	public void UpdateShieldBar()
	{
		maxShieldAmount = shipUnitScript.maxShieldAmount;
		shieldBarRatio = shipUnitScript.shieldBarRatio;
	}

	void AddSpritesToList()
	{
		// Main sprites come first, then any extras, giving two to four entries.
		shieldSprites.Add(leftShieldSprite);
		shieldSprites.Add(rightShieldSprite);
		
		if(leftshieldExtraSprite != null)
		{
			shieldSprites.Add(leftshieldExtraSprite);
		}
		
		if(rightShieldExtraSprite != null)
		{
			shieldSprites.Add(rightShieldExtraSprite);
		}
	}
}
