/*
 * Gives a player ship its movement orders from its attack behaviour, issuing a new order only when
 * changeTarget is raised. Start sets the first goal. Update polls every half second to retarget
 * scouts, then dispatches once to the matching ShipAI movement method.
 */
using UnityEngine;

public class PlayerShipAI : ShipAI
{
    public override void Start()
    {
        // Scouts start towards a random map point. Any other behaviour is replaced by Stopped at
        // the current position.
        if (shipAttackBehavior == ShipAttackBehavior.Scout)
        {
                vectorTarget = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();
                changeTarget = true;
        }
        else
        {
            shipAttackBehavior = ShipAttackBehavior.Stopped;
            vectorTarget = transform.position;

                changeTarget = true;
        }
    

        scanTime = .5f;
        nextScan = Time.time + scanTime;
       
    }

    public override void Update()
    {
        // Scouts within 2 units of their goal request a new order at this poll.
        if (Time.time > nextScan)
        {
            if (shipAttackBehavior == ShipAttackBehavior.Scout
                && (Vector3.Distance(transform.position, vectorTarget) < 2f))
            {
                changeTarget = true;
            }
            
            nextScan = Time.time + scanTime;
        }

        if (changeTarget == true)
        {
            // A target equal to home counts as no target and falls through to the vector orders.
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
                else if (shipAttackBehavior == ShipAttackBehavior.Stopped)
                {
                    StopUnit();
                }
                else
                {
                    FollowTarget(targetShip.transform);
                }
            }
            else
            {
                if (shipAttackBehavior == ShipAttackBehavior.PatrolVectorTarget)
                {
                    PatrolVectorTarget(vectorTarget);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.MoveToVectorTarget)
                {
                    MoveToVectorWayPoint(vectorTarget);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.Scout)
                {
                    // Scout ignores the point picked in Start and draws a fresh one each time an
                    // order is issued.
                    vectorTarget = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();
                    //move to destination
                    PatrolVectorTarget(vectorTarget);
                }
                else if (shipAttackBehavior == ShipAttackBehavior.Stopped)
                {
                    StopUnit();
                }
            }

            // The flag is cleared even when no branch matched. FollowTarget without a target
            // therefore does nothing until something raises the flag again.
            changeTarget = false;
        }

    }

}
