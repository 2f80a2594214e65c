/*
 * Drives an enemy ship's movement orders from defaults set in Awake and Start: guardian ships
 * patrol a random point near their spawn, and ships tagged Boarder hunt boarding targets. Each
 * frame Update issues a movement command for the current attack behaviour only when the inherited
 * changeTarget flag is set, then clears the flag. For boarding ships, a check every 0.2 seconds
 * re-picks the nearest large target. Within 0.4 units it either opens the player boarding screen
 * and pauses, or starts an AI-versus-AI boarding battle. Either way it then unhooks the ship's
 * save handler and stops the ship.
 */
using UnityEngine;

public class EnemyShipAI : ShipAI
{
    private int randomStrategyInt;
    /// <summary>
    /// Seconds between boarding checks, set in Start; nextUpdate holds the Time.time after which
    /// the next check may run.
    /// </summary>
    private float updateTime;
    private float nextUpdate;
    /// <summary>
    /// ShipUnit on the child named "ShipSprite", read for construction, teleport and explosion
    /// state.
    /// </summary>
    private ShipUnit shipUnitScript;

    public EnemyShipAI()
    {

    }

    public override void Awake()
    {
        base.Awake();

        shipAttackBehavior = ShipAttackBehavior.Stopped;
        shipTargetBehavior = ShipTargetBehavior.FocusShips;
        shipBehavior = ShipBehavior.Aggressive;

        // The Boarder tag overrides the Stopped default, so these ships seek boarding targets from
        // their first check.
        if (transform.tag == "Boarder")
        {
            shipAttackBehavior = ShipAttackBehavior.BoardTarget;
        }
    }

    public override void Start()
    {
        base.Start();
        shipUnitScript = transform.Find("ShipSprite").GetComponent<ShipUnit>();

        if (faction == GameController.Faction.Guardian)
        {
            // Example: a spawn at (5, 3, 0) gives a patrol point between (4, 2, 0) and (6, 4, 0),
            // with z unchanged.
            vectorTarget = new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), transform.position.z);
            shipAttackBehavior = ShipAttackBehavior.PatrolVectorTarget;   
        }

        updateTime = 0.2f;
        nextUpdate = Time.time + updateTime; 
    }

    

    public override void Update()
    {        

        if (Time.time > nextUpdate)
        {
            if (shipAttackBehavior == ShipAttackBehavior.BoardTarget)
            {
                // Returning here skips the nextUpdate reset, so the check repeats every frame
                // until construction or teleporting ends.
                if (shipUnitScript.underConstructionOrTeleporting)
                {
                    StopUnit();
                    return;
                }
                else
                {
                    RefreshBoardingTarget();

                    // 100 stands in for "far away" when no target exists, so the range test below
                    // fails.
                    float distToTarget = 100f;

                    if (targetShip != null)
                    {
                        distToTarget = Vector3.Distance(transform.position, targetShip.transform.position);
                    }

                    if ((distToTarget < 0.4f) && (targetShip != null) && !shipUnitScript.isExploding)
                    {
                        // Skipped while a boarding battle UI is already running, so a second
                        // screen is not opened over it.
                        if ((targetShip.GetComponent<ShipAI>().faction == GameController.Faction.Player) && (!BoardingUnitsScript.instance.uiBattleInProgress))
                        {
                            UIVisibilityManager.instance.boardingMenu.GetComponent<BoardingUnitsScript>().menuScreen.SetActive(true);

                            BoardingUnitsScript.instance.SetUpBoardingScreen(targetShip, this.gameObject,
                                targetShip.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines,
                                transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines);

                            PauseScript.instance.GuaranteedPause();
                            // After this, SaveEvent no longer calls this ship's SaveFunction.
                            SaveMaster.SaveEvent -= transform.Find("ShipSprite").GetComponent<ShipUnit>().SaveFunction;

                            // Stopped ends the boarding check, so the battle is not started again
                            // on later ticks.
                            shipAttackBehavior = ShipAttackBehavior.Stopped;
                        }
                        else if (targetShip.GetComponent<ShipAI>().faction != GameController.Faction.Player)
                        {
                            // The marine counts are passed in the opposite order from the player
                            // branch above, this ship's first.
                            BoardingUnitsScript.instance.BoardBattleAIvsAI(targetShip, this.gameObject,
                                transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines,
                                targetShip.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines);

                            SaveMaster.SaveEvent -= transform.Find("ShipSprite").GetComponent<ShipUnit>().SaveFunction;
                            

                            shipAttackBehavior = ShipAttackBehavior.Stopped;
                        }
                    }

                }

                nextUpdate = Time.time + updateTime;
            }
        }

        SetMoveIconPosition();
                
        if (changeTarget)
        {
            // Boarding and unlisted behaviours fall back to simply following the target.
            if (targetShip != null && targetShip != home)
            {
                if (shipAttackBehavior == ShipAttackBehavior.FollowTarget)
                {
                    FollowTarget(targetShip.transform);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.AttackAndOrbit)
                {
                    AttackAndOrbit(targetShip.transform);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.SwoopAttack)
                {
                    SwoopAttack(targetShip.transform);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.PatrolTarget)
                {
                    PatrolTarget(targetShip.transform);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.BoardTarget)
                {
                    FollowTarget(targetShip.transform);
                }
                else
                {
                    FollowTarget(targetShip.transform);
                }
            }
            else if (shipAttackBehavior == ShipAttackBehavior.PatrolVectorTarget)
            {
                PatrolVectorTarget(vectorTarget);
            }
            else if (shipAttackBehavior == ShipAttackBehavior.MoveToVectorTarget)
            {
                MoveToVectorWayPoint(vectorTarget);
            }
            else if (shipAttackBehavior == ShipAttackBehavior.Stopped)
            {
                StopUnit();
            }

            // The issued command persists until something sets changeTarget again.
            changeTarget = false;
        }
        SetRevealed();        
    }

    private void RefreshBoardingTarget()
    {
        // Replaces the previous target on every check, so a boarding ship can switch to a closer
        // large ship mid-approach.
        targetShip = GameUnitsScanner.instance.SortTargetsRevealedFactor(faction, gameObject, Turret.TargetShipMode.LargeShip, Turret.TargetMode.Nearest, Turret.TurretType.Damage, 100f); ;
        shipState = ShipState.ExecutingMoveCommand;

        if (targetShip == null)
        {
            // With no target, the ship patrols a random map position instead.
            PatrolVectorTarget(MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap());            
        }
        // Makes the next Update reissue movement, which for boarding ships means following the new
        // target.
        changeTarget = true;
    }    
}
