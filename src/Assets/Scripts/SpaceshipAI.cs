using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorraNex;
/// <summary>
/// Spaceship AI
/// 
/// This bit of code handles everything to do with spaceship movement, formations, attacking and more. It is heavily reliant on acceleration.cs
/// </summary>




[ExecuteInEditMode]
[RequireComponent( typeof( Acceleration ) )]
public class SpaceshipAI : MonoBehaviour
{
    /// <summary>
    /// This field hides Component.transform. Start assigns it, and every method that reads it
    /// relies on Start having run first.
    /// </summary>
    [HideInInspector]
    public new Transform transform;             //A quick way of referencing the transform
    public Acceleration acceleration;
    public Weapon[] weapons;                    //An array of all the weapons attached to this ship

    public bool useXZAxis;      //If you're using a 3D scene instead of a top down 2D scene, set this to true

    public MovingType movingType;           //The current moving type of this ship, see below for the different moving types
    public FinishFlyingType finishFlyingType;   //If this ship is flying towards a target, this determines what should happen when it reaches the target

    private SubStates subState;     //This determines the intricate details of how the AI decides it's next move

    public Vector3 targetPosition;      //This is the position that it's trying to get to
    private Vector3 subTargetPosition;  //If the ship needs to go to a separate point before reaching targetPosition, this is that subTargetPosition

    public AttackingState attackingState;   //The ships current attacking state
    public bool shouldAttack;               //Set this variable to false if you don't want any attacking to occur. Makes it nice and easy for the game designer
    public float startAttackingDistance;    //Start attacking when the ship reaches this distat nce away from the target
    public float stopAttackingDistance;     //Stop attacking when the ship is this distance from the target
    public float minAttackingAngle; //When we finish a pass we generate a target position in our space, use this min/max angle to find a random position
    public float maxAttackingAngle; //We are basing this angle on a 360' angle, so (0 means we fly directly at the target after finishing a pass] to (360 means we finish a pass and fly back into the target)
    //We find this target position by generating a random angle between our min/max and uses Vector3.Rotate() to find it.
    public float stoppingDistance;      //If you're using the finish flying type Stop, this is the distance where the ship starts to brake
    public AnimationCurve turningEase;          //Use this animation curve to ease the ship when it starts/stops turning
    public float brakeToTurnDistanceSquared;    //If the ship is this close to it's target and hasn't finished turning, it'll start braking to ensure a broadside pass
    public float turnSpeed;                     //The speed this ship does angle corrections at
    public float minTurnAngle = 75f;            //The slowest turning speed that a curl can randomly pick
    public float maxTurnAngle = 90f;            //The fastest turning speed that a curl can randomly pick, also the largest angle correction per second
    private Vector3 rotationAxis = Vector3.forward;     //In an XZ space it's Vector3.up and in an XY space it's Vector3.forward
    private Vector3 forward = Vector3.up;               //In an XZ space it's Vector3.forward and in XY is Vector3.up.

    public float turningSpeedPercentage = 1.0F;     //The percentage of its top speed that the ship moves at while turning to face its next target position

    private Vector3 curlsStartingForward;           //The direction we were facing at the start of our turn
    private bool wasTargetOnLeft;                   //Is the target on our left or our right?
    private bool facingTargetPerfectly;             //Have we already processed that we are facing our target perfectly?
    private float lastTurningAngle;                 //The angle of turning on the current frame

    private bool turnInstantly;         //Used for faster turning when in an orbit and needing to correct angles
    private float currentTurnTime;      //The amount of time that has elapsed since the turning began.
    private float totalTurnTime;        //The total estimated time that the ship will take to turn to face the target
    private float totalToTurn;          //The total angle to correct. If this ship is doing perfect formation flying then this may vary from turn to turn to ensure that all ships arrive in position

    private bool resetTargetPosition;   //If this ship is in formation, then before it resumes attacking it should return to its original position. This variable keeps track of that
    private Vector3 turnStartingForward;    //The direction we were facing when the current curl started

    private float lastDistanceToTarget; // We may have called it this frame already.
    private bool calculatedDistance; // Have we set it this frame?

    public float orbitDistance;             //How far away do we want to be from what we're orbiting?
    public Vector3 orbitTarget;             //What are we orbiting?
    public Transform orbitTransform; //If we are orbiting a transform rather than a position then the position changes per frame.
                                //Rather than editing orbitTarget we store the whole transform and acquire the position in real-time.
    public bool orbitClockwise = true;  //is the ship orbiting left (counter clockwise) or right (clockwise)?


    private Curve3D swoopingCurve;      //This is a curved line in 3D space that the ship will follow
    private float totalSwoopTime;       //We calculate the total swoop time only once for efficiency.
    private float currentSwoopTime;     //We move the ship from 0 <= currentSwoopTime <= totalSwoopTime
    public float swoopCurveAmount = 10f;      //How far away from the straight line we want the ship to fly
    public bool swoopLeft;              //Are we swooping left or right?
    public bool swoopRandom;            //Do we randomly pick if we swoop left or right every time we swoop?

    //If we are following a ship then this will store it's transform.
    //When followTarget has been destroyed we can stop following and move to the last position the followTarget was in.
    public Transform followTarget;
    public Vector3 followingOffset;     //For when you want to follow a ship at some offset
    public Vector3 subFollowingOffset;  //In some cases a ship may need to momentarily leave it its formation position, this is that offset
    private float subFollowTimer;       //How long to persue the sub offset before coming back in formation
    private const float SnapTime = 0.5f;  //The time we force our ship to follow its offset and rotation for when it re-establishes it position in a formation (Defualt: 0.5)

    //When a ship is following a target and that target is destroyed then we have two choices, we can continue on or we can return to our original position
    public delegate void DefaultDelegate();     // For resuming patrol we don't need any reference to the original ship
    private DefaultDelegate followTargetDestroyed;
    public delegate void ReturnInstanceDelegate( SpaceshipAI ship );    // For turning towards the main ship moving style we need to access it
    private ReturnInstanceDelegate followTargetDestroyedExtra;
    private int currentWaypoint;                                //Which waypoint of the waypoints list are we currently flying towards?
    private List<Vector3> waypoints = new List<Vector3>();      //The list of all the waypoints that we will fly to
    public float minWaitingTime;                                //This is the minimum amount of time that a ship will wait for at a waypoint before moving on again
    public float maxWaitingTime;                                //This works with minWaitingTime, in that the ship will wait a random amout of time between these

    public WanderType wanderType;        //Wander through an area/screen?
    public float wanderingMinimumDistance;  //We don't want to start wandering towards somewhere that's too close, this sets the minimum distance
                                            //from our ship that we want randomly generated waypoints to have
    public WanderingArea wanderingArea;  //If we're using the area method of wandering, this is the area we want to move through

    public bool formationLeader;        //Is this ship the leader of a formation.
    public int indexWithinFormation;
    public bool inPosition;                 //Are we in our positions? (only applies to members of a formation)

    public Formation formation;         //What formation are we in?

    public enum AttackingState
    {
        GettingInRange = 0,
        Firing = 1,
        StopFiring = 2,
    }

    public enum FinishFlyingType
    {
        Stop = 0,
        FlyOver = 1,
        TurnAndKeepFiring = 2,
        Last = 3,
    }

    public enum MovingType
    {
        Straight = 0,
        MoveToPosition = 1,
        SwoopToPosition = 2,
        WaypointMove = 3,
        Patrol = 4,
        OrbitPosition = 5,
        FollowTarget = 6,
        Wander = 7,
        ZigZag = 8,
        Stopped = 9,
    }

    public enum SubStates
    {
        TurnToFaceTarget = 0,
        FlyingTowardsTarget = 1,
        FlyTowardsWayPoint = 2,
        Braking = 3,
        Stopped = 4,
    }

    public enum WanderType
    {
        Screen = 0,
        Area = 1,
    }

    #region Properties

    /// <summary>
    /// Squared distance, computed at its first read each frame and reused until Update clears
    /// calculatedDistance. Changes to position or targetPosition later in the same frame are not
    /// seen by later reads.
    /// </summary>
    private float distanceToTarget { get { 
      if ( calculatedDistance ) return lastDistanceToTarget;
      lastDistanceToTarget = Vector3.SqrMagnitude( transform.position - targetPosition );
      calculatedDistance = true;
      return lastDistanceToTarget;
    
    } }

    private bool RandomBool { get { return Random.value > 0.5; } }


    #endregion

    // Use this for initialization
    void Start()
    {
        transform = gameObject.transform;   //The built-in transform is a lot slower in update than this cached transform variable, little tip for optimising if you're not doing it already
        curlsStartingForward = transform.forward;   //For more accurate turning
        if ( useXZAxis ) {
            rotationAxis = Vector3.up;
            forward = Vector3.forward;
        }

        if (movingType == MovingType.Stopped)       //If we're starting in the stopped state, make sure we're at stop speed
            acceleration.SetNewTargetSpeed(0);
        else if (movingType == MovingType.Wander)   //If we're starting in a wandering state then we start wandering!
            StartWandering();
        else if (movingType == MovingType.FollowTarget) //Or if we follow a target?
            StartFollowingTarget( followTarget );                   //Well, we follow the target
        else movingType = MovingType.Stopped;       //Default fallback so the game continues on if the developer was dumb...
    }

    // Update is called once per frame
    void Update()
    {
        // Must run before anything reads distanceToTarget this frame.
        calculatedDistance = false;
        // In Stopped, CalculateSpeed is skipped, so the speed held by acceleration is left as it
        // was.
        if (movingType != MovingType.Stopped)
            acceleration.CalculateSpeed();          //If we're moving at all, we want to calculate our speed for this frame

        // Stopped has no case, so a stopped ship is neither moved nor turned.
        switch (movingType)     //Depending on what state we are in, run the code of that state
        {
            case MovingType.MoveToPosition:         //If we need to turn and then fly in a certain direction

            case MovingType.Wander:                 //If we're wandering we do exactly the same, just the calculate where our random targetPositions are is different
                MoveToPosition( SubStates.FlyingTowardsTarget );
                break;

            case MovingType.OrbitPosition:          //We're orbiting a target
                OrbitPosition();
                break;

            case MovingType.Straight:               //If we should just fly straight forward
                FlyStraight();
                CheckAttackState();
                break;

            case MovingType.SwoopToPosition:        //We've swooped to our target and just need to make sure our AI doesn't explode                

            case MovingType.ZigZag:                 //Because ZigZag is just special kinds of swoops we can share the same code.
                SwoopToPosition();
                break;
            case MovingType.WaypointMove:           //We're flying through multiple waypoints, and then get new waypoints to survive

            case MovingType.Patrol:                 //Very similar, but it'll repeat over and over
                MoveToPosition( SubStates.FlyTowardsWayPoint );
                break;

            case MovingType.FollowTarget:           // Follow another ship around
                FollowTarget();
                break;
        }    
    }

    [System.ObsoleteAttribute("This method has been renamed to ChangeFlyingStyle")]
    public void SetState( MovingType movingType, Vector3 targetPosition ) {
        ChangeFlyingStyle( movingType, targetPosition );
    }

    /// <summary>
    /// Move in a certain way to a certain place!
    /// </summary>
    /// <param name="movingType">What type of flying you want to use.</param>
    /// <param name="targetPosition">Where should the AI go to?</param>
    public void ChangeFlyingStyle(MovingType movingType, Vector3 targetPosition)
    {
        // Firing stops and the attack state resets on every style change, including the early
        // returns below.
        this.movingType = movingType;                   //Set our movingType to the new movingType
        FireWeapons( false );                           //Stop firing on any transition happening
        attackingState = AttackingState.GettingInRange;     //Are we getting in range to attack?

        switch (movingType)     //Argh, another switch statement...
        {
            case MovingType.WaypointMove:                           //Waypoint movement is where we fly in a straight line then waypoint towards a new waypoint

                // With fewer than 2 waypoints queued, the ship is restarted at full speed. If it
                // is within the arrival distance of targetPosition, the head waypoint is dropped
                // before the new one is added.
                if (waypoints.Count < 2)                            //If we have no waypoints
                {
                    if ( acceleration.isBraking || acceleration.targetSpeed == 0 ) {   // And we want to be moving
                        acceleration.isBraking = false;             //Then we need to stop braking
                        acceleration.SetNewTargetSpeed( 1 );
                    }

                    // Same arrival test as MoveToPosition: squared distance to the current
                    // targetPosition below half the current speed.
                    if (waypoints.Count > 0 && distanceToTarget < acceleration.currentSpeed / 2)    //If we're close enough to the waypoint in the list
                        waypoints.RemoveAt(0);                       //Then remove it so we don't fly towards it again
                }

                waypoints.Add(targetPosition);                        //Add our targetPosition to the list of waypoints

                // With other waypoints queued, the current leg continues and MoveToPosition curls
                // to the rest in order. Only a lone waypoint reaches the PerformCurl at the end.
                if (waypoints.Count > 1) return;        //If we have more than 1 waypoint currently, then we don't want to change any more code
                break;                                  //Otherwise, because we haven't implement a break; statement it will continue into the next case scenario

            case MovingType.Patrol:                    //Patrolling is like waypoint movement, but takes into account a waypointer for the next patrol loop
                waypoints.Add(targetPosition);          //Add our targetPosition to the list of waypoints

                // Only the first patrol waypoint starts a curl. Later ones just extend the loop.
                if (waypoints.Count > 1) return;        //If we've got more than 1 waypoint then don't do any more code
                break;               

            case MovingType.OrbitPosition:              //Take a targetPosition and orbit around it

                orbitTarget = targetPosition;           //Orbit around a position
                // No curl is started here. OrbitPosition steers every frame instead.
                turnSpeed = Random.Range(minTurnAngle, maxTurnAngle);   //Set our turn speed
                acceleration.SetNewTargetSpeed(1);      //Make sure we're moving at full speed

                return;

            case MovingType.SwoopToPosition:            //Swoop from our current position to the target in a nice, curvy way

                PrepareSwoop(targetPosition);           //We prepare the swoop with a calculation for the curve

                return;
            case MovingType.ZigZag:                     // Zigzag to target

                // ZigZagToTarget built the curve before calling here, so returning leaves it
                // untouched.
                return;                             //If we are doing a swoop then don't add a function call to perform the curl below

            case MovingType.FollowTarget:               // We follow another ship!

                Debug.LogError("You should call StartFollowingTarget instead of set state here!");
                return;

            case MovingType.Wander:                     // Start wandering around an area.

                // StartWandering curls to a random point. The break then reaches the PerformCurl
                // below, which replaces that point with the targetPosition passed in.
                StartWandering();
                break;
        }

        //If for any reason we have not exited this method before here, we want to perform a standard setting of the AIs path.
        PerformCurl(targetPosition);
    }

    void CheckAttackState()
    {
        // Non-leader ships in a formation whose type is not None return here. The leader's
        // FireWeapons drives the whole formation.
        if ( !formationLeader ?
            ( formation != null &&
              formation.type != Formation.Type.None ) // Members of an actual formation leave the attacking to the formation leader
            : false
          ) return;

        if (shouldAttack &&                                 //If we should be attacking at all and
            !resetTargetPosition)                          //Our formation status allows us to attack
        {
            switch (attackingState)                         //Argh, state switching, I need a better solution for this...
            {
                case AttackingState.GettingInRange:         //If we're getting in range to attack, then
                    // Both distances are compared squared. Example: start 20 and stop 5 fire
                    // between 20 and 5 units. If stop is the larger, firing ends the frame after
                    // it begins.
                    if (distanceToTarget < startAttackingDistance * startAttackingDistance)     //If we're close enough to start attacking
                    {
                        FireWeapons(true);                  //Start firing
                        // StopFiring is left only through ChangeFlyingStyle, ResumePatrol, the
                        // TurnAndKeepFiring branch or FollowTarget. Otherwise a ship fires once
                        // per pass.
                        attackingState = AttackingState.Firing; //Set our currentAttack state to the firing state
                    }
                    break;
                case AttackingState.Firing:                 //If we're firing, stop
                    if (distanceToTarget < stopAttackingDistance * stopAttackingDistance)       //If we we're close enough to stop attacking
                    {
                        FireWeapons(false);                 //Stop firing
                        attackingState = AttackingState.StopFiring;    //Set our currentAttack state to the stopped state
                    }

                    break;
            }
        }
    }

    // This is very similar to FlyTowardsPosition, in this case, its an abstract version for our primary flying forward style. (See further down for FlyTowardsPosition)
    private void MoveToPosition(SubStates finishedSubState)
    {
        switch (subState)           // Complicated turning and moving around code coming up, welcome to AI hell!
        {

            case SubStates.TurnToFaceTarget:                          //If we're turning to the right heading
                currentTurnTime += Time.deltaTime;                    //Calculate the total amount of time it's taken us to get to face the target at our current speed


                CheckIfTurningTooSlow();                            //If we're turning too slow, we need to slow down!
                float angleDifference;                              //Cache the angle that we're different to the target

                if ( useXZAxis ) angleDifference = AngleSigned(transform.forward, targetPosition - transform.position, rotationAxis);
                else angleDifference = AngleSigned(transform.up, targetPosition - transform.position, rotationAxis);    //Get the angle difference between our current heading and the target position. up refers to our forward position in an XY scene


                /// Potentially dangerous code sequence(1)
                /// What if totalToTurn was 0, would this cause any divide by 0 errors. No (Initially I was getting a divide by 0 error because totalToTurn was 0)
                /// The CalculateTurningAngle() function could return a value > angleDifference, which would cause the ship to over turn by a tiny amount, if you were recursively doing this code you'd get some funky behaviour. (Might need this code further below)
                if(totalToTurn < 0) {
                    // CalculateTurningAngle divides angles by totalToTurn and relies on it being a
                    // magnitude, so a negative value from a curl against the measured side is
                    // flipped here.
                    totalToTurn *= -1; // AngleSigned returns a number that decreases during circumnflection (counter clockwise rotation) Again, a few if statements in CalculateTurningAngle would fix this, but showing it could be used in a ship placement algorithm might be useful.
                }
                float turningAngle = CalculateTurningAngle(angleDifference);    //Calculate how much we need to turn on this frame. It might not be the right angle value after some other checks, but this calculate is pretty expensive performance wise

                /// Without this code sequence we will over turn and then get back on track.
                if( Mathf.Abs(turningAngle) > Mathf.Abs(angleDifference) ) // Check our floats against eachother to allow for negative values (using magnitude could change this, would need more testing)
                  turningAngle = angleDifference; // instead we just perform all the turn available
                /// End.

                if (totalToTurn != 0) {                                 // See potentially dangerous code sequence(1)
                  transform.Rotate(rotationAxis, turningAngle);   //Rotate towards the target to get perfectly down that road
                }
                // Because turningAngle was capped to angleDifference just above, this holds on any
                // frame where the cap applied, and the turn counts as complete.
                if (Mathf.Abs(angleDifference) <= Mathf.Abs(turningAngle))                //If this current frame we're close enough to the target
                {
                   /// If this is the last AI in a formation and the other ships are still curling over more than 1 frame, keep flying straight so the AI doesn't freeze
                  lastTurningAngle = turningAngle;                    //What was our turningAngle for this turn?
                  // While the leader is not in position, a member whose heading still differs from
                  // the leader's by at least this frame's step keeps flying straight. It stays in
                  // TurnToFaceTarget and re-checks next frame.
                  if (formation != null && formation.members.Count > 0 && !formation.leader.inPosition && Mathf.Abs(Vector3.Angle(transform.up, formation.leader.transform.up)) >= Mathf.Abs(turningAngle)) {
                     FlyStraight();
                     // This break also skips the FlyStraight at the end of the case, so the ship
                     // moves once this frame.
                     break;
                  }
                  /// End.

                  facingTargetPerfectly = false;                      //We can processt his when we've been facing that position for a certain amount of time. So far I've found that 1 second works well
                  // ContinouslyFaceTarget treats a later change of side as the moment the ship
                  // faces the target.
                  wasTargetOnLeft = transform.InverseTransformPoint(targetPosition).x < 0;  //Was our target on the left or the right of us?
                
                  subState = finishedSubState;                        //The move is now finished

                  if(formation != null && formation.members.Count > 0){ //Is this ship in a formation at all?
                    formation.SetTargetSpeed(this);         // Then use its method to decide what our target speed should be, this way the formation processes ship speed per frame
                  }else{
                    acceleration.SetNewTargetSpeed(1);          //We want to move at our maximum speed that we've assigned to this AI
                  }
                  
                  if (finishFlyingType == FinishFlyingType.Stop) //When we finish our move, should we stop?
                  {
                    // A negative stoppingDistance is used once as its magnitude and then left at
                    // 0, so later stops use 0.
                    if (stoppingDistance < 0) //This is so that if the developer incorrectly sets a negative stopping distance we make it positive to still persue that distance
                    {
                        acceleration.StopAtPosition(targetPosition, stoppingDistance * -1);
                        stoppingDistance = 0; //We don't want this ship to have a negative stopping value when we grab the variable next
                    }
                    else acceleration.StopAtPosition(targetPosition, stoppingDistance);
                    // This break leaves the switch, so on this frame waypoint ships skip the
                    // brake-to-turn check and the FlyStraight below.
                    if (finishedSubState == SubStates.FlyTowardsWayPoint) break;    //If we're doing waypoint movement, let it do its own thing
                    
                  }
                  //Continue patrolling, we're just doing a fly over
                  else if (finishedSubState == SubStates.FlyTowardsWayPoint && waypoints.Count == 0) CheckFinishedFlyingState();

                  // brakeToTurnDistanceSquared is squared. Example: 100 means the finish action
                  // runs if the turn completes within 10 units of the target.
                  if (brakeToTurnDistanceSquared > 0)   //If the AI is preventing a turn at the last second
                    if (distanceToTarget < brakeToTurnDistanceSquared)    //Then once we reach this distance just do the finishAction
                      CheckFinishedFlyingState();
                }
                FlyStraight();  //Fly straight straight away
                break;

            case SubStates.FlyingTowardsTarget:                                 //We also want to be able to fly towards the same position again, without recalculating the curl

                ContinouslyFaceTarget(!(movingType == MovingType.FollowTarget));
                FlyStraight();
                CheckAttackState();

                CheckFinishedFlyingState();
                CheckIfInCorrectPosition();
                break;

            case SubStates.FlyTowardsWayPoint:                                  //Waypoint movement from a random static point

                ContinouslyFaceTarget();
                FlyStraight();

                // distanceToTarget is squared, so squared distance is compared with half the
                // speed. Example: at currentSpeed 8, arrival is inside sqrt(4) = 2 units.
                if (distanceToTarget < acceleration.currentSpeed / 2)       //When our ships currentSpeed is twice the distanceToTarget
                {
                    if (movingType == MovingType.WaypointMove)              //If we're waypoint moving
                    {
                        // The Count check guards RemoveAt, which throws on an empty list.
                        if (waypoints.Count > 0)
                            waypoints.RemoveAt(0);                          //Remove our first waypoint from the list, it's the waypoint that we've just flown to
                        if (waypoints.Count > 0)                            //If we still have more waypoints to fly to
                            PerformCurl(waypoints[0]);                      //Then turn and head towards the new first waypoint in the list
                        else CheckFinishedFlyingState();                    //Otherwise, let's just call the FinishFlyingState and go from there
                    }
                    else                                                    //Otherwise, we're patrolling
                    {
                        // Patrol needs at least one waypoint here, because % by a Count of 0
                        // throws DivideByZeroException. Example: with 3 waypoints, index 2 wraps
                        // to 0.
                        currentWaypoint = (currentWaypoint + 1) % waypoints.Count;  //Increment our current waypoint by one, if it exceeds the Count of waypoints, wrap it around to the start again
                        if (minWaitingTime == 0)
                            PerformCurl(waypoints[currentWaypoint]);            //If there's no minimum waiting time then skip the next part and just go for it. Otherwise...
                        else
                            StartCoroutine("DelayedMoveToWaypoint");    //Start the waiting process before performing the curl to the next waypoint in the list
                    }
                }
                CheckAttackState();
                break;

            case SubStates.Braking:                                             //We're braking which means the target speed is 0 so we want to reset our current speed to 0

                CheckFinishedFlyingState();

                //This is so that the ship doesn't continue to roll and get off kilter
                //When you slow down it's harder to manoueverable plus it's a nice effect to have a slight roll while finished moving
                //Finally, if you slow down and flicker a little between moving and not moving it causes an off centre ship
                ContinouslyFaceTarget();
                FlyStraight();
                CheckAttackState();

                // Runs only when currentSpeed is exactly 0. That is what moves the ship into the
                // Stopped sub state and restarts wandering.
                if (acceleration.currentSpeed == 0)             //We've stopped! Now do whatever we're supposed to
                {
                    subState = SubStates.Stopped;           //Idle for a while before doing something later on

                    if (movingType == MovingType.Wander)      //If we're wandering at the moment, start wandering again
                    {
                        if (minWaitingTime == 0)
                            StartWandering();               //If there's no minimum waiting time then skip the next part and just begin wandering again, otherwise...
                        else
                            StartCoroutine(DelayedStartWandering());    //We begin waiting in a disabled state for a bit
                    }
                }
                break;
        }
    }

    float CalculateTurningAngle ( float angleDifference ) {
      // Returning here skips the division by totalToTurn, which would be 0/0 if totalToTurn were
      // also 0.
      if ( angleDifference == 0 ) return 0;                  // We never return on the first frame of turning because angleDifference is never 0 in MovetoPosition, but it could be in orbit.
      // Worked example: totalToTurn 90 and turnSpeed 90 give totalTurnTime 1. At currentTurnTime
      // 0.2 with 60 degrees left, the first term is (0.2 % 45) / 1 = 0.2 and the second is 1 -
      // 60/90 = 0.33, so the curve is read at 0.33. Only the angle term is capped at 1. It reaches
      // that cap when angleDifference has the opposite sign to totalToTurn. The time term wraps
      // every totalToTurn * 0.5 of currentTurnTime.
      float turnTime = Mathf.Max( currentTurnTime % ( totalToTurn * 0.5f ) / totalTurnTime, Mathf.Min( 1, 1 - angleDifference / totalToTurn ) );
      // ( currentTurntime % ( totalToTurn * 0.5f ) = resets part way through the turn. So (total % (totalToTurn/2) ) / totalTurnTime = returns the turn from 0 - 1. 
      // However, we don't want to calc against total when we turn more than halway. Hence, the Min part.
				// Example: we are turning 90'; and we have 45' left, we want the turn time to be 0.5 seconds. This ((90 - 45) / 90) is not the total we want,
				// hence 1 - (angleDifference / totalToTurn) is subject to the minimum part of thw equation (along with the maximum of whichever part *is* meaningful) - (this would have been 1)
      return turningEase.Evaluate ( turnTime ) * turnSpeed * Time.deltaTime;
            // Evaluate returns the animation value [0-1] from the given curve. multiply that by turnSpeed, that's our max turn angle - then we are returining the turn for this frame that Rotate will use.
    }

    void CheckIfTurningTooSlow()
    {
        // Ships in a Formed formation keep the speed the formation set.
        if ( formation != null && formation.state == Formation.State.Formed )
            return;
        // A value of 0 or below switches this slowdown off.
        if (brakeToTurnDistanceSquared > 0)                                 //If brakeToTurnDistanceSquared of the AI is > 0 (so that the another developer can use a negative number to ignore this feature)
            if (distanceToTarget < brakeToTurnDistanceSquared)                //If we're actually this close to the target

                acceleration.SetNewTargetSpeed(Mathf.Max(0.1f,distanceToTarget / brakeToTurnDistanceSquared));    //This calculate shifts the squared distance to the target to something between 0 and 1
    }

    void CheckFinishedFlyingState()
    {
        switch (finishFlyingType)               //More state switching I'm afraid
        {
            case FinishFlyingType.FlyOver:                                  //What do we do after we've finished our turn
                // A squared distance under 2 means the fly-over finishes within about 1.41 units
                // of the target.
                if (distanceToTarget < 2)        //If we're quite close to our target, then...
                {
                    if (movingType == MovingType.Wander)                    //If we're wandering
                        StartWandering();                                   //Find a new position and start wandering to that position
                    else movingType = MovingType.Straight;                  //Otherwise, go into a straight state
                }
                break;
            case FinishFlyingType.Stop:                                     //If we want to stop [braking]
                // The Braking sub state moves the ship to Stopped once currentSpeed reaches 0.
                subState = SubStates.Braking;                                   //We are now in a braking state
                if (stoppingDistance < 0) //This is so that if the developer incorrectly sets a negative stopping distance we make it positive to still persue that distance
                {
                    acceleration.StopAtPosition(targetPosition, stoppingDistance * -1);
                    stoppingDistance = 0; //We don't want this ship to have a negative stopping value when we grab the variable next
                }
                else acceleration.StopAtPosition(targetPosition, stoppingDistance);        //If we should be stopping, then tell the acceleration that we should be stopping (resetting the value becauyse not all ships decelerate the same)
                break;

            case FinishFlyingType.TurnAndKeepFiring:

                // Following ships keep FollowTarget so FollowTarget() still tracks the moving
                // ship.
                if (movingType != MovingType.FollowTarget)
                    movingType = MovingType.MoveToPosition;                 //We want to be turning towards the target

                // resetTargetPosition marks the outbound leg of a pass. CheckAttackState does
                // nothing while it is set.
                if (resetTargetPosition)                                    //If we need to turn back to our start position (this is part of the mechanism to turning at an angle towards the target while in formation)
                {

                    // Worked example: a startAttackingDistance of 20 is compared with a squared
                    // distance of 400, so the ship turns back only beyond 20 units from the stored
                    // point.
                    if (Vector3.SqrMagnitude(transform.position - subTargetPosition) > startAttackingDistance * startAttackingDistance)     //While we're not close enough again to the target to re-attack
                    {
                        resetTargetPosition = false;
                        targetPosition = subTargetPosition;
                        PerformCurl(targetPosition);
                    }
                }
                else if (attackingState == AttackingState.StopFiring)                         //Otherwise, if we're just coming out of a pass, start turning back
                {
                    attackingState = AttackingState.GettingInRange;    //Set our attacking state to be getting closer so that when we're close enough we'll start attacking
                    if ( movingType == MovingType.FollowTarget )
                         subTargetPosition = followTarget.position;
                    else subTargetPosition = targetPosition;                //We want to store this position so when we reach it we can turn towards the follow target, or just continue attacking

                    float westEast = Random.Range(minAttackingAngle, maxAttackingAngle);        //Take a random angle between our min and max
                    // This writes targetPosition, which the PerformCurl below reads, so the order
                    // matters. The point is startAttackingDistance from subTargetPosition, turned
                    // by westEast.
                    CalulateTargetFromAngle(westEast, subTargetPosition, transform.position, startAttackingDistance);      //Use our westEast angle to calculate a position at a certain angle to the west/east
                    PerformCurl(targetPosition);            //Turn and fly towards this position
                    resetTargetPosition = true;             //When we reach this point we want to turn back to our original angle

                }
                else if ( movingType == MovingType.FollowTarget ) {
                    subTargetPosition = followTarget.position;
                    PerformCurl( followTarget.position );
                    // PerformCurl just reset currentTurnTime to 0. Setting it to half the turn
                    // time makes the ease start mid-curve.
                    currentTurnTime = totalTurnTime * 0.5f;
                    // Runs a second MoveToPosition pass in this same frame with the new curl.
                    MoveToPosition( SubStates.FlyingTowardsTarget);
                }

                break;
        }
    }


    public void StartOrbittingTarget(Transform orbitTransform)
    {
        // Assigned even when already orbiting, so the orbited object can change without resetting
        // turn speed.
        this.orbitTransform = orbitTransform;
            if (movingType != MovingType.OrbitPosition)    //Make sure we're not resetting our position if we call this while already orbitting
                ChangeFlyingStyle(MovingType.OrbitPosition, orbitTransform.position);       //We call ChangeFlyingStyle because it has predefined code for going into orbits
        
    }

    void CalculateOrbitTarget() {
        // The steer point leads the ship 15 degrees around the orbit, so it keeps turning along
        // the circle.
        float tangentAngle = 15f;
        // Only RingOfProtection members with index above 0 copy the leader's orbit. The leader and
        // all other ships orbit their own target.
        if (formation != null && formation.members.Count > 0 && formation.leader != null && formation.type == Formation.Type.RingOfProtection && indexWithinFormation > 0) { // Members of a ring of protection share the leader's orbit, spread evenly around it
          orbitTransform = formation.leader.orbitTransform;
          orbitTarget = formation.leader.orbitTarget;
          orbitDistance = formation.leader.orbitDistance;
          orbitClockwise = formation.leader.orbitClockwise;
          // Members spread evenly from the leader's position. Example: with 4 members, index 2
          // aims at 15 + 360/4*2 = 195 degrees.
          CalulateTargetFromAngle( tangentAngle + ( 360f / formation.members.Count * indexWithinFormation ), orbitTarget, formation.leader.transform.position, orbitDistance );
        } else {
          // A live orbitTransform overrides orbitTarget every frame. With none, the fixed
          // orbitTarget set by ChangeFlyingStyle is used.
          if (orbitTransform != null)                                                     //This way, if the developer uses it properly, the orbitting target can be another transform or a position. Both input different data however
            orbitTarget = orbitTransform.position;                                       //We set the target here so if we use orbitTarget later on, we DO have the new target

          CalulateTargetFromAngle( tangentAngle, orbitTarget, transform.position, orbitDistance );
        }
    }


    //Orbitting is very similar to DirectFlyTowardsPosition, but orbitting allows us to keep things interesting, make something cool and whatever
    private void OrbitPosition()
    {
        CalculateOrbitTarget();

        FlyTowardsPosition(rotationAxis);       //Because orbit position is essentially the same as direct fly towards position, and we call that in update anyway
        turnInstantly = false;                  //We want to turn faster when we're orbitting, so that we can calculate our angle better and adjust in quickly to the last angle change

        CheckAttackState();                     //To pass or not to pass? We're on a rail, it's an easy targeting
    }

    // This function is one of the most important for ensuring formation flight occurs
    void CalulateTargetFromAngle(float angleExtra, Vector3 target, Vector3 givenPosition, float distance) // For most cases this givenPosition is transform.position, however in some cases it is needed to provide another position.position
    {
        float tangentAngle;
        if (useXZAxis)
        {//If the scene is XZ instead of XY
            if (orbitClockwise)         //Are we orbitting clockwise or counter-clockwise
            {
              tangentAngle = AngleSigned(Vector3.forward, (target - givenPosition).normalized, rotationAxis);    //Find the angle of our target position from where we currently are
              tangentAngle -= 180 - angleExtra;//Get our angle at whatever between 360 and 180 it might be, to offset our current angle tangentially
            }
            else
            {
              tangentAngle = AngleSigned(Vector3.forward, (target - givenPosition).normalized, rotationAxis);    //Find the angle of our target position from where we currently are
              tangentAngle += 180 - angleExtra;//Get our angle at whatever between 360 and 180 it might be, to offset our current angle tangentially
            }

            // Worked example: target straight along +Z from givenPosition, clockwise, angleExtra
            // 15. tangentAngle = 0 - 165 = -165, so the point lies distance from target, 15
            // degrees off the direction back toward givenPosition.
            targetPosition = target + Quaternion.Euler(0, tangentAngle, 0) * forward * distance;     //This is the calculation for how our targetPosition is setCalculate a position, taking into account the angle it should be in

        }
        else
        { //If the scene is XY instead of XZ
            if (orbitClockwise)         //Are we orbiting left or right
            {
              tangentAngle = AngleSigned(Vector3.up, (target - givenPosition).normalized, Vector3.forward);    //Find the angle of our target position from where we currently are
              tangentAngle -= 90 + angleExtra;//Get our angle at whatever between 360 and 180 it might be, to offset our current angle tangentially
              tangentAngle *= -1;
            }
            else
            {
              tangentAngle = AngleSigned(Vector3.up, (target - givenPosition).normalized, Vector3.back);    //Find the angle of our target position from where we currently are
              tangentAngle += 90 - angleExtra;//Get our angle at whatever between 360 and 180 it might be, to offset our current angle tangentially
            }

            // Quaternion.Euler(a, 90, 0) * Vector3.forward equals (cos a, -sin a, 0), so the
            // offset stays in the XY plane. Example: target straight up from givenPosition,
            // clockwise, angleExtra 15 gives a = 105 and an offset of about (-0.26, -0.97, 0)
            // times distance.
            targetPosition = target + Quaternion.Euler(tangentAngle, 90, 0) * Vector3.forward * distance;     //This is the calculation for how our targetPosition is set

        }
    }

    //The most basic of movement, fly forwards in a straight line
    private void FlyStraight()
    {
        // A NaN in transform.up would spread into position, so the heading is reset to world up
        // first.
        if (float.IsNaN(transform.up.x)) transform.up = Vector3.up;     //So apparently transform.forward can equal NaN, Not a Number... I only really found out how to fix this here on the Unity Forums so I figured I'd help everyone out in reading this comment :)

        if ( useXZAxis )
            transform.position += transform.forward * acceleration.currentSpeed * Time.deltaTime;
        else
            transform.position += transform.up * acceleration.currentSpeed * Time.deltaTime;        //Our forward position is the up vector. strange but true for XY scenes

    }

    //Prepare to do that sweet sweet art in England, swooping
    private void PrepareSwoop(Vector3 target)        //Swooping is done in a quadratic bezier curve, because it's slightly easier maths :)
    {
        acceleration.SetNewTargetSpeed(1);          //Ideally swooping should be done at big speeds, I'd imagine passing a grenade or something would have basically happened if you say a plane swooping past at 180-200mph past you

        if (swoopRandom)                            //If we're using the random swooping setting
            swoopLeft = Random.value > 0.49;  //Then choose if we're swooping left or right at random

        Vector3 normalisedDirection = (target - transform.position).normalized;      //Take the normalised amount for the direction the ship needs to turn in to create the best looking swoop

        if ( useXZAxis )
            normalisedDirection = GetPerpendicular2DXZ( normalisedDirection, swoopLeft );          //Find the position perpendicular to this position if the ship is swooping left
        else normalisedDirection = GetPerpendicular2D( normalisedDirection, swoopLeft );   //Find the position perpendicular to this position if the ship is swooping left

        movingType = MovingType.SwoopToPosition;                    //Start executing the SwoopToPosition code

        swoopingCurve = new Curve3D();                              //This is the new quadratic curve that we'll follow to make a nice looking swoop
        totalSwoopTime = 0;                                         //We want to calculate this once, we need to calculate the total length before starting
        swoopingCurve.AddPoint(transform.position, 0);              //Add our treansform.position at 0

        Vector3 lastPointOnLine = transform.position;               //A temporary variable to store our last pointOnLine
        // The straight-line midpoint pushed sideways by swoopCurveAmount becomes the middle point
        // of the curve.
        Vector3 pointOnLine = Vector3.Lerp(transform.position, target, 0.5f) + normalisedDirection * swoopCurveAmount;  //We want to calculate our midpoint between the 

        swoopingCurve.AddPoint(pointOnLine, 0.5f);      //Add our midpoint position at 0.5
        // Example: from (0,0) to (20,0) with swoopCurveAmount 10 the legs are about 14.14 each,
        // 28.28 in all. At maxSpeed 10, totalSwoopTime becomes 2.83 s.
        totalSwoopTime += Vector3.Distance(lastPointOnLine, pointOnLine);           //Because this quadratic curve is fairly basic, we just calculate what the totalTime of the swoop would be and use it for the curve's time

        swoopingCurve.AddPoint(target, 1);              //Add our assigned position at 1
        totalSwoopTime += Vector3.Distance(pointOnLine, target);                    //Add the amount of distance from the midpoint to the target for the totalSwoopTime

        // currentSwoopTime is in seconds, so starting at 1 begins sampling at 1/totalSwoopTime of
        // the curve. Example: 0.35 for a 2.83 s swoop. A swoop under 1 s counts as finished on its
        // first Update.
        currentSwoopTime = 1;                   //Give the currentSwoopTime some time so the ship doesn't freeze if the AI is updated before there's any time incrementaion
        // A length divided by maxSpeed gives the seconds the swoop takes at full speed, matching
        // the SetNewTargetSpeed(1) above.
        totalSwoopTime /= acceleration.maxSpeed;//This is so the target speed can be changed without the ship potentially flying off at a random trajectory

        swoopingCurve.SetTangents();            //Update the tangents of the points that we calculated within the swoopingCurve
    }

    public void ZigZagToTarget(Vector3 target, int weaveCount)
    {
        // One weave is the least, which also keeps the divisions below from being by zero.
        if (weaveCount < 1)
        {
            Debug.LogWarning("You passed in a negative or 0 weave count!! Defaulting to 1");    //Because 0 weaves would mean the ship would just sit there, we assume a negative number should be 1 weave count.
            weaveCount = 1;
        }

        swoopRandom = false;    //An important factor in ZigZagging is being in synch, because of this we need to use a standard weave pattern - left->right->left for example.

        // Each leg is an equal share. Example: weaveCount 3 from (0,0) to (30,0) gives legs ending
        // at 10, 20 and 30.
        Vector3 inBetweenDistance = (target - transform.position) / weaveCount; //We break up the weaves with less time for the more weaves there are

        // The legs stay at the ship's own height: Y in XZ scenes, Z in XY scenes. The last leg
        // ends at target only when target shares that value.
        if (useXZAxis)                      //Check the current scene
            inBetweenDistance.y = 0;            //Make sure we ignore any distance in the Y axis because we're in an XZ scene
        else inBetweenDistance.z = 0;           //or if it's an XY scene, we must not take the Z axis into consideration

        // Leg i spans curve time i/n to (i+1)/n, with its sideways point at (i+0.5)/n. Example:
        // with n = 3, leg 1 spans 0.33 to 0.67 and bends at 0.5.
        float timeMultiplier = 1f / weaveCount;  //We create time offsets to ensure a smooth movement
        for (int i = 0; i < weaveCount; ++i)
        {
            // Toggled before each leg, so the first leg bends opposite to the swoopLeft value held
            // on entry.
            swoopLeft = !swoopLeft;             //Oscillate the swoop from left to right.
            PrepareZigZag(
              transform.position + inBetweenDistance * i,
              transform.position + inBetweenDistance * (i + 1),
              i == 0,
              timeMultiplier,
              timeMultiplier * i );             //Prepare the Zig Zag to that position
        }

        // Tangents are set once after all legs are in, because each PrepareZigZag only appends
        // points.
        swoopingCurve.SetTangents();            //We call SetTangents here after PrepareZigZag to ensure we've calculated all the necessary positions
        acceleration.SetNewTargetSpeed(1);      //We want to be at our top speed
        currentSwoopTime = 1;                   //We will move from our current position
        totalSwoopTime /= acceleration.maxSpeed;//Because we can do funky calculates on swoop time we calculate this at the speed we're actually going at.

        // This call must come last. Its ZigZag case returns without touching the curve. It changes
        // movingType from SwoopToPosition, set by PrepareZigZag, to ZigZag, which Update sends to
        // the same swoop code. It also stops firing and resets attackingState.
        ChangeFlyingStyle(MovingType.ZigZag, target);       //Once the Zig Zag is set we go in to it's code, this keeps track of what ship pattern our game is performing
    }

    /// This function is ran by ZigZag per ship. 
    void PrepareZigZag(Vector3 startingPoint, Vector3 target, bool makeNewCurve, float timeMultiplier, float timeOffset)
    {
        // The sideways direction runs from the ship's current position to this leg's end, not from
        // startingPoint. All leg ends lie on one line from the ship, so every leg bends along the
        // same axis.
        Vector3 normalisedDirection = (target - transform.position).normalized;                   //Take the normalised amount for the direction the ship needs to turn in to create the best looking swoop

        if (useXZAxis)                                                  //Check what kind of scene space we're in
            normalisedDirection = GetPerpendicular2DXZ(normalisedDirection, swoopLeft);          //Find the position perpendicular to this position if the ship is swooping left
        else
            normalisedDirection = GetPerpendicular2D(normalisedDirection, swoopLeft);           //Find the position perpendicular to this position if the ship is swooping left

        movingType = MovingType.SwoopToPosition;                        //Start executing the SwoopToPosition code

        // Only the first leg starts a new curve and resets totalSwoopTime. Later legs append to
        // it.
        if (makeNewCurve)                                               //If are about to start zigzagging, start a new curve
        {
            swoopingCurve = new Curve3D();
            totalSwoopTime = 0;                             //A new curve starts with no swoop time
            swoopingCurve.AddPoint(transform.position, 0);  //Set the start point to the 0th time
        }

        Vector3 lastPointOnLine = startingPoint;        //This is where our position on the curve starts
        Vector3 pointOnLine = Vector3.Lerp(startingPoint, target, 0.5f) + normalisedDirection * swoopCurveAmount;  //This is our first point in between the ship and the target point

        swoopingCurve.AddPoint(pointOnLine, timeOffset + (0.5f * timeMultiplier));              //Add our in between point to the point
        totalSwoopTime += Vector3.Distance(lastPointOnLine, pointOnLine);   //Because it's a quadratic bezier curve we can calculate from here onwards

        lastPointOnLine = pointOnLine;                                  //The new lastPointOnLine is our pointOfLine
        pointOnLine = Vector3.Lerp(startingPoint, target, 1);           //Set our new pointOfLine to the target position of the swoop

        swoopingCurve.AddPoint(pointOnLine, timeOffset + (1 * timeMultiplier));               //Add our target position to the pointOfLine
        totalSwoopTime += Vector3.Distance(lastPointOnLine, pointOnLine);   //Because it's a quadratic bezier curve we can calculate from here onwards
    }

    /// A very basic function that just returns if we're done swooping. More complicated functions have potential to exist here.
    public bool IsSwoopFinished() {
        // Both values are in seconds once PrepareSwoop or ZigZagToTarget has run.
        return currentSwoopTime >= totalSwoopTime;
    }

    //This function runs the logic to fly in a swoop
    private void SwoopToPosition()
    {
        Vector3 rotationVector = Vector3.forward;           //Sometimes ships can just end up stalling in an XZ scene when they're swooping because they roll first instead of turning first
        if ( useXZAxis )
            rotationVector = rotationAxis;                  //So if it's an up and down rolling scene we rotate around the rotationAxis

        if (currentSwoopTime < totalSwoopTime)              //So long as the ship hasn't finished swooping, continue to fly using the swooping values we have
        {
            // Progress from 0 to 1 along the curve. The ship steers at this moving point and is
            // not placed on it.
            targetPosition = swoopingCurve.GetPointOnCurve(currentSwoopTime / totalSwoopTime);      //Get a very accurate position on the curve
            FlyTowardsPosition(rotationVector);             //Perform a careful turn towards the target, this smooths if off at the end as well as it evens the ship off if it's not on track
            currentSwoopTime += Time.deltaTime;             //Update the current time to reflect how far around the curve we are

            if (IsSwoopFinished())                          //If we've finished the swoop
            {
                targetPosition = swoopingCurve.GetPointOnCurve(1);                     //Set the final position of the swoopingCurve to the end point

                CheckFinishedFlyingState();                 //Look at the next finish flying state, should we brake, straighten out or what?
            }
        }
        else                                                //This statement shouldn't occur if someone is using ZigZag!!
        {
            // After the swoop, above speed 1 the ship keeps steering at the end point, and at 1 or
            // below it flies straight. At 0 it becomes Stopped, after which Update no longer runs
            // this method.
            if (acceleration.currentSpeed > 1)              //If we're still moving at a speed
                FlyTowardsPosition(rotationVector);         //Fly towards this same position because we're not actually touching the finish flying state yet

            else if(acceleration.currentSpeed > 0)             //Otherwise, if we're moving at a speed of 1 or less, just move straight
                FlyStraight();

            else movingType = SpaceshipAI.MovingType.Stopped;   //ZigZag done go away

            CheckFinishedFlyingState();                     //Either in a straight line or flying towards the final position, again, check what should happen after the move is finished
        }

        // Past 90 percent of the swoop the target is pinned to the curve's end. Attack checks in a
        // swoop happen only from here.
        if (currentSwoopTime / totalSwoopTime > 0.9)        //Because the tangents on the line between 91% and 100% are funky then just fly towards the target 9 times more than 0.9 is a lot
        {
            targetPosition = swoopingCurve.GetPointOnCurve(1);             //Set the finishing point to 1x (the targetPosition)
            CheckAttackState();                             //Researching the game, people may fire furiously wildly and uncontrollably while swooping. This is simply a check to ensure that once the swoop is at a certain point that we may fire as we look more forward in the swoop.
        }

    }

    /// <summary>
    /// This method is for when you want a secondary function for when the target being followed is destroyed.
    /// </summary>
    /// <param name="followTarget">The transform for the ship you're following.</param>
    /// <param name="followTargetDestroyed">The method you want to run for when the followTarget returns a null reference.</param>
    public void StartFollowingTarget(Transform followTarget, DefaultDelegate followTargetDestroyed)
    {
        // Each overload clears the other callback, so at most one runs when the target is lost.
        this.followTargetDestroyed = followTargetDestroyed;
        this.followTargetDestroyedExtra = null;
        StartFollowingTarget(followTarget);
    }

    public void StartFollowingTarget(Transform followTarget, ReturnInstanceDelegate followTargetDestroyedExtra)
    {
        this.followTargetDestroyed = null;
        this.followTargetDestroyedExtra = followTargetDestroyedExtra;
        StartFollowingTarget(followTarget);
    }

    /// <summary>
    /// Follows a ship at the transform position.
    /// </summary>
    /// <param name="followTarget">The transform of the ship/object/position that you want this ship to follow.</param>
    public void StartFollowingTarget(Transform followTarget)
    {

        if ( followTarget != null && followTarget.Equals( transform ) ) {
            Debug.LogError( "Your ship is trying to follow itself! " + followTarget );
            movingType = MovingType.Straight;                       //If the SpaceshipAI is trying to follow itself then you'll see it fly towards the same position, get locked, try to do math on that too small of a number with hundreds of turn corrections and freeze up. This line fixes that.
            return;
        }
      

        this.followTarget = followTarget;                               //Assign the transform so it can be tracking its position in real-time.
        if (followTarget == null)                                      //If there's nothing to follow then just fly straight
        {
            movingType = MovingType.Straight;
        }
        else
        {
            movingType = MovingType.FollowTarget;               //Set the moving type so that the FollowTarget() code will be run in Update()
            // Formation members curl toward their slot at followingOffset in the leader's local
            // space, not toward followTarget.
            if (formation != null && formation.members.Count > 0) // If we are in a formation, then factor in our position offset to get the correct follow target position.
                PerformCurl( formation.leader.transform.TransformPoint( followingOffset ) );
            else PerformCurl( followTarget.position );              //Because when the followingTarget is destroyed, we switch back to PatrolLoop, we need to set the waypoint to the position of the enemy before it was destroyed
        }
    }

    //The logic behind following ships
    private void FollowTarget()
    {
        // Unity's == null is also true for a destroyed object, so this branch runs once the
        // followed ship is destroyed.
        if ( followTarget == null )                    //If our target is null (when an enemy is destroyed for example) then we need to switch to the patrol state
        {
            // MoveToPosition keeps the last curl's targetPosition. The callbacks run after this
            // switch, so they can pick a new style.
            movingType = MovingType.MoveToPosition;                    //Start patrolling again
            if ( followTargetDestroyed != null ) followTargetDestroyed();
            if ( followTargetDestroyedExtra != null ) followTargetDestroyedExtra( this );
        }
        else                                                        //Otherwise, if we're actually following a target
        {

          // TurnAndKeepFiring ignores formation slots and makes attack passes at the target.
          if ( finishFlyingType == FinishFlyingType.TurnAndKeepFiring ) MoveToPosition( SubStates.FlyingTowardsTarget ); // Ignore ship positions as we are attacking with this mode
          else {

            if ( formation != null && formation.members != null && formation.members.Count > 0 ) {
                // In-position members are placed on their slot each frame instead of steered.
                if ( inPosition && !formationLeader ) {
                    // Lerp back to it's position
                    if ( subFollowTimer > 0f ) {
                        subFollowTimer -= Time.deltaTime;
                        // The extra offset shrinks linearly to zero. subFollowTimer starts at 0.5
                        // from ShowInPosition, so at 0.25 half of subFollowingOffset remains. Lerp
                        // clamps t to 0..1.
                        transform.position = formation.leader.transform.TransformPoint(followingOffset) +
                          Vector3.Lerp(Vector3.zero,subFollowingOffset,subFollowTimer/SnapTime);
                    }
                    else transform.position = formation.leader.transform.TransformPoint(followingOffset);
                    transform.rotation = formation.leader.transform.rotation;
                    return;
                }
                else PerformCurl( formation.leader.transform.TransformPoint( followingOffset ) ); // Factor in your position offset to get the correct follow target position.
            } else {
              // Without a formation, the curl is reissued every frame toward the target's current
              // position.
              PerformCurl(followTarget.position);                         //If we should be stopping, then tell the acceleration that we should be stopping (resetting the value because not all ships decelerate the same)
              if ( subState == SubStates.FlyingTowardsTarget ) { // this way it should be smoother on turning after a fly-over
                currentTurnTime = totalTurnTime * 0.5f;                // perform full curl when we were already moving in his fashion
                // lastTurningAngle is primed from the whole turn at mid-curve, and
                // ContinouslyFaceTarget tracks at that rate.
                lastTurningAngle = CalculateTurningAngle(totalToTurn);
              }
            }
            // This overrides the 0 PerformCurl set in every branch, so each frame's fresh curl
            // eases from mid-curve.
            currentTurnTime = totalTurnTime * 0.5f; // This part of the total turn time is used for animation curving
            facingTargetPerfectly = false;          // As we have passed the target, we need to make sure we no longer think we are perfect
            MoveToPosition( SubStates.FlyingTowardsTarget);  //Move towards that target while continously readjusting to follow the ship, we follow with the FlyingTowardsTarget
            // Once the ship is flying at the target again after a pass, firing may restart when in
            // range.
            if ( subState == SubStates.FlyingTowardsTarget && attackingState == AttackingState.StopFiring ) attackingState = AttackingState.GettingInRange;
            CheckAttackState();                                     //If we're attacking then continue to attack, otherwise reset to get in range
          }
        }
    }

    /// <summary>
    /// Also resets the patrol index, so the next patrol begins at waypoint 0.
    /// </summary>
    public void ClearWaypoints() {
        waypoints.Clear();
        currentWaypoint = 0;
    }

    //Resume patrolling with the waypoints that we currently have. returnToClosestWaypoint is used to decide if we just continue on our loop or
    //if we go for whatever waypoint is closest to us (Somebody might want to return to their closest waypoint after a mission for example)
    public void ResumePatrol(bool returnToClosestWaypoint)
    {
        movingType = MovingType.Patrol;                             //Enable the patrol FixedUpdate() code again
        attackingState = AttackingState.GettingInRange;         //If we're patrolling again then we should be attacking again

        if (returnToClosestWaypoint)                                //If we want to return to the closest waypoint from our current position
        {
            float[] distances = new float[waypoints.Count];         //Create a new array of distances for each Waypoint

            // Squared distances are enough to pick the nearest waypoint.
            for (int i = 0; i < distances.Length; ++i)              //For each distance in our array
              distances[i] = Vector3.SqrMagnitude( transform.position - waypoints[i] );//Grab a precise distance from each waypoint to our ship

            int closestDistanceWaypoint = 0;                        //Cache the waypoint that is the closest distance to our ship
            float closestDistance = distances[0];                   //Create a shiftable distance value for figuring out what's the closest crosshair

            for (int i = 1; i < distances.Length; ++i)              //For each distance in the distances array
                if (distances[i] < closestDistance)                 //If the distance in iterations is closer than our current closestDistnace
                {
                    closestDistance = distances[i];                 //Set the closestDistance to that distance
                    closestDistanceWaypoint = i;                    //Set whatever waypoint we're currently looking at
                }
            currentWaypoint = closestDistanceWaypoint;              //Update the currentWaypoint to the waypoint that's closest to us
        }
        // waypoints must not be empty and currentWaypoint must be a valid index, or this throws.
        PerformCurl(waypoints[currentWaypoint]);                            //Perform a standard curl to the waypoint - the currentWaypoint variable keeps our waypoint loop logic working fine after this
    }

    /// <summary>
    /// Pause the current waypoint movement or wandering state
    /// </summary>
    public void StopPatrol() {
        // Only the string-started waypoint wait stops. The ship stays Stopped because that
        // coroutine never resumes to set Patrol.
        StopCoroutine( "DelayedMoveToWaypoint" );
    }


    //So we don't wait forever before resuming the patrol state of the ship
    private IEnumerator DelayedMoveToWaypoint()
    {
        // While Stopped, Update skips CalculateSpeed and all movement, so the ship holds its place
        // until the wait ends.
        movingType = MovingType.Stopped;                            //Avoid any weirdness, let's just stop the ship first

        //Wait for a random time between the minimum and maximum waiting times
        yield return new WaitForSeconds(Random.Range(minWaitingTime, maxWaitingTime));

        movingType = MovingType.Patrol;                             //Return to our Patrol state
        // currentWaypoint was already advanced before the wait.
        PerformCurl(waypoints[currentWaypoint]);                            //Perform our normal curl to watypoint
    }

    public void StartWandering()
    {
        movingType = MovingType.Wander;                             //It's the same as patrolling, it's just the target choosing that's different

        Vector3 wanderingTarget = Vector3.zero;                 //Cache our target information

        // Retries are capped at 25. After that the last pick is used even if it is too close.
        int limitCounts = 0; // Store how many times we attempt to get a wander position that's more than halfway wandering
        // If you find that your game has got potentially stuck in this while loop either skip it sometimes or remove the limitCount stuff entirely.
        while ( true ) {

            switch (wanderType)
            {
                case WanderType.Screen:
                    // The screen box runs in x from the left edge to 90 percent of the width, and
                    // in y between the row at 90 percent height and the bottom row.
                    Vector3 minScreenPoint = ConvertInputToWorld( Camera.main, new Vector3(0, Screen.height * 0.9f, 0) );     //Get the minimum amount of points on the camera that we'll wander
                    Vector3 maxScreenPoint = ConvertInputToWorld( Camera.main, new Vector3( Screen.width * 0.9f, Screen.height * 0.9f, 0) );    //Get the maximum amount of points on the camera that we'll wander
                    Vector3 bottomScreenPos = ConvertInputToWorld( Camera.main, new Vector3( 0, 0, 0 ) );                    //Find the point of the camera that's the lowest on the screen

                    wanderingTarget.x = Random.Range(minScreenPoint.x, maxScreenPoint.x);     //Pick a random point on the screen in the X axis
                    wanderingTarget.y = Random.Range(minScreenPoint.y, bottomScreenPos.y);     //Pick a random point on the screen in the Y axis
                    wanderingTarget.z = minScreenPoint.z; // zero is more natural but then the calculations for the vectors do not work.
                    break;

                case WanderType.Area:
                    if (wanderingArea != null)          //If the Area wandering type has been assigned
                        wanderingTarget = wanderingArea.GetPosition(); //Find a random that works for the bettwene the map
                    else Debug.LogError("No wandering area set: " + gameObject);
                    break;
            }



          // wanderingMinimumDistance is compared with a squared distance. Example: 25 rejects
          // points closer than 5 units.
          if ( wanderingMinimumDistance > 0f && limitCounts < 25 ) {
              float distanceToWanderingTarget = Vector3.SqrMagnitude( wanderingTarget - transform.position );
              if ( distanceToWanderingTarget < wanderingMinimumDistance ) { ++limitCounts; continue; } // go back to top of while loop and re-try
          }
          break;
        }



        PerformCurl(wanderingTarget);
    }

    /// <summary>
    /// Delay the initial wander start such that wander may happen after a delay.
    /// </summary>
    private IEnumerator DelayedStartWandering()
    {

        yield return new WaitForSeconds(Random.Range(minWaitingTime, maxWaitingTime));
        StartWandering();
    }

    //Fire weapons! Pew Pew Pew
    public void FireWeapons(bool firing)
    {
        // Null and destroyed entries are skipped.
        for (int i = 0; i < weapons.Length; ++i)                        //For each weapon
          if ( weapons[i] != null )
            weapons[i].firing = firing;                                     //Switch our firing state to the given state so we can still have several seperate states for the ship
        
        // Only a leader with at least one weapon relays to the formation. formation must be set
        // whenever formationLeader is true.
        if (formationLeader && weapons.Length > 0)                      //If we are the leader of a formation then we are responsible for the entire formation while attacking
            formation.FireWeapons(firing);                                  //Fire for the entire formation, this is how we keep a formation together.
    }

    private void FlyTowardsPosition( Vector3 rotationAxis ) {
      float turnValue = GetAngleBetweenForwardAndTarget();
        // Turns by the clamped angle times deltaTime. Example: 30 degrees off at 60 fps turns
        // about 0.5 degrees this frame, and ten times that when turnInstantly is set.
        transform.Rotate(rotationAxis, ( turnValue ) * ( turnInstantly ? Time.deltaTime * 10 : Time.deltaTime ));           //Rotate the ship around the given rotationAxis at the angle difference value
        FlyStraight();                                                  //Afterwards, just basically fly forward in a direct straight line
    }

    private float GetAngleBetweenForwardAndTarget () {
        float angleDifference;
        if ( useXZAxis ) angleDifference = AngleSigned(transform.forward, targetPosition - transform.position, rotationAxis);
        else angleDifference = AngleSigned(transform.up, targetPosition - transform.position, rotationAxis);    //Get the angle difference between our current heading and the target position. up refers to our forward position in an XY scene
        // maxTurnAngle also caps the correction per second here.
        return Mathf.Clamp(angleDifference, -maxTurnAngle, maxTurnAngle);
    }

    private void ContinouslyFaceTarget () { ContinouslyFaceTarget(true); }
    private void ContinouslyFaceTarget (bool lockTargetRotation)
    {
        // For one second after each lock, FaceTargetAgain keeps this flag set and no tracking
        // happens.
        if (!facingTargetPerfectly)                                         //If we're flying towards our target but not facing it perfectly yet
        {
            // This is the target's local x offset in units, not an angle. Its sign gives the side.
            float currentXAngle = transform.InverseTransformPoint(targetPosition).x;      //We use the InverseTransformPoint to find if our is still on the same side as it was  in reference to our ship
            bool currentXDirection = currentXAngle < 0;                     //Find out if we were on the left or the right

            if (currentXDirection == wasTargetOnLeft)                       //If our target is still on the same side (also allowing us to continously face the target as soon as it swaps sides between whichever it was on previously
            {
                float turningAmount = Mathf.Abs(lastTurningAngle) * Time.deltaTime;   //Use the previous turning angle in it's positive form to keep the smooth motion going

                // Inverted only to pick wayAround. It is restored before being stored in
                // wasTargetOnLeft.
                if ( useXZAxis ) currentXDirection = !currentXDirection;    //In an XZ screen we need to invert our logic because we're routing smoothly in the other direction

                int wayAround = currentXDirection ? 1 : -1;                 //We'll want to flip between left and right as the target goes across in front of us, so we use the same turning speed because the target is passing in front of us

                float angleDifference = GetAngleBetweenForwardAndTarget();  //Get the actual angle between where we're facing and the target, clamped to the processs of turning

                // If the remaining angle is under the tracking step, the ship snaps onto the
                // target and checks pause for one second.
                if ( Mathf.Abs( angleDifference ) < Mathf.Abs( lastTurningAngle ) ) { // This means we won't over-turn at the last moment
                  transform.Rotate( rotationAxis, angleDifference );          // Since it is less than, we can complete the 'turn' with this no worry
                  ShowFacingPerfectly( false );                           //Turn any flags that are standing in the way off
                }
                else {
                  transform.Rotate( rotationAxis, wayAround * turningAmount ); //This doesn't cut off, so when we need to do smooth tracking this part is executed
                }
                if ( useXZAxis ) currentXDirection = !currentXDirection;    //Reset our temporary inversion to keep the logic working the same
                // Example: with lastTurningAngle 0.5 the limit is 1.25 units of sideways offset.
                // Beyond it the ship goes back to a full turn.
                if ( Mathf.Abs( currentXAngle ) > Mathf.Max( 1.25f, Mathf.Abs( lastTurningAngle ) ) ) {  //If our assigned angle exceeds the last turning angle, switch to the turning state as we need to correct ourself        
                    subState = SubStates.TurnToFaceTarget;
                }
            }
            else
            {
                // The target changed sides since last frame, so the ship counts as facing it.
                ShowFacingPerfectly( lockTargetRotation );                   //Otherwise, we're facing the target perfectly, so return as such
            }

            wasTargetOnLeft = currentXDirection;
        }
    }

    private void ShowFacingPerfectly(bool lockIntoPlace)
    {
        facingTargetPerfectly = true;                                       //We are facing the target perfectly, just go do what we're doing and don't check the target Relativity stuff
        // Each call starts its own one-second coroutine, and each clears the flag when it
        // finishes.
        StartCoroutine(FaceTargetAgain());                                  //Wait a few seconds, then face the target perfectly again. This way it doesn't just sit there continously checking
    }

    private IEnumerator FaceTargetAgain()
    {
        yield return new WaitForSeconds(1f);    //Wait one second
        facingTargetPerfectly = false;          //Then face the target perfectly again
    }

    //This function is the most complicated of the orientation functions. The curlDirection can either be -1 or 1
    //This is because often we need to curl away from the sides [-1 to the left]
    //Otherwise it's easier to do a direct turn, and probably avoid using the aimForDirection parameter in the first place.
    public void PerformCurl(Vector3 targetPosition, int curlDirection, bool aimForDirection)
    {
        this.targetPosition = targetPosition;               //Update the target position to the given position

        // Every curl restarts in TurnToFaceTarget, so MoveToPosition's finishedSubState argument
        // decides which sub state the ship enters once it faces the target.
        subState = SubStates.TurnToFaceTarget;              //Turn to face the target as soon as this is called
        turnStartingForward = transform.up;                 //Store what our forward position currently is
        turnSpeed = Random.Range(minTurnAngle, maxTurnAngle);   //This is so that people can make random curls without performance loss in the normal curl() function
        turnSpeed *= curlDirection;                         //Because turnSpped is how slowly we want the ship to turn, we multiply here so that if we want to curl one way, it doesn't turn the opposite way.

        // Standalone ships slow to turningSpeedPercentage of top speed for the turn. Ships in a
        // formation whose type is not None leave the choice to Formation.SetTargetSpeed.
        if ( formation == null || formation.type == Formation.Type.None ) { // We need to know what state the formation and behaviour is when something awkward-ish happens.
          acceleration.SetNewTargetSpeed( turningSpeedPercentage );           //Use the turningSpeedPercentage
        } else {
          formation.SetTargetSpeed( this ); // Then use its method to decide what our target speed should be, this way the formation processes ship speed per frame
        }

        acceleration.isBraking = false;                     //When we start curling, make sure we're disabling braking

        currentTurnTime = 0;                                //Restart the tracker for the totalTurnTime

        // This section isn't totally accurate to begin with so it can be slightly less accurate over-time to save performance
        if ( useXZAxis ) totalToTurn = AngleSigned(transform.forward, targetPosition - transform.position, rotationAxis);    //Otherwise, we're in an XZ scene, so use the appropriate method for calculating this also [Use AngleSigned]
        else totalToTurn = AngleSigned(transform.up, targetPosition - transform.position, rotationAxis);    //If the scene is XY, then calculate in this fashion [See using AngleSigned]
        
            // With the one-argument overload this leaves totalToTurn non-negative. A
            // three-argument call with a curlDirection against the measured side leaves it
            // negative, and MoveToPosition flips it back before use.
            totalToTurn *= curlDirection;                       //This is for direction that we want to turn in

        // Seconds the turn should take at turnSpeed degrees per second. Example: 60 degrees at a
        // turnSpeed of 80 gives 0.75 s.
        totalTurnTime = totalToTurn / turnSpeed;                //Another important calculate, this way we get a total amount of time in seconds that our ship should take to turn


        if ( totalTurnTime < 0 ) totalTurnTime *= -1;           //If they call the curlPosition function with a negative curlDirection, we want to make our final, post calculated number becomes positive.

        //If for some reason the totalToTurn is 0
        //Or we're closer to the calculated angle than we are to the target and we just need to skip any rotation...
        if ( totalToTurn == 0 || Mathf.Abs(totalToTurn) < Mathf.Abs( CalculateTurningAngle( totalToTurn ) ) )
          //Just start flying straight
          subState = movingType == MovingType.WaypointMove || movingType == MovingType.Patrol ? SubStates.FlyTowardsWayPoint : SubStates.FlyingTowardsTarget;
    }

    /// A very basic function that just returns if we're done performing a curl (turning to next position)
    public bool IsCurlFinished() {
        // Only FlyingTowardsTarget counts. A curl ending in FlyTowardsWayPoint or Braking never
        // reports finished.
        return subState == SubStates.FlyingTowardsTarget;
    }

    //This old, basic version of the function is set up here so people who don't care can use a single line
    //More for ease of use when it's a powerful one line like this
    public void PerformCurl(Vector3 targetPosition)
    {
        bool currentXDirection = transform.InverseTransformPoint(targetPosition).x < 0;   //When we curl, let's just direct turn any way
        if ( useXZAxis ) currentXDirection = !currentXDirection;                                     //To fix a weird compass rotating clockwise instead of counter-clockwise

        // Worked example, XY scene: a target to the left of up gives AngleSigned +90 and
        // curlDirection +1, and a target to the right gives -90 and -1. So for a target off to
        // either side, curlDirection has the sign of the measured angle. totalToTurn then ends up
        // non-negative and turnSpeed carries the turn direction. The XZ inversion above keeps the
        // same pairing around Vector3.up.
        PerformCurl(targetPosition, currentXDirection ? 1 : -1, false);     //So if the target is on the left, we turn left
                                                                            //otherwise, if it's on the right we turn right
    }


    //Returns the signed angle between two vectors around the given normal
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 normal)
    {
        // Signed angle in degrees, from -180 to 180, positive when v1 x v2 points along normal.
        // Scaling either vector scales both Atan2 arguments equally, so inputs need not be
        // normalised. Example: v1 up, v2 left, normal forward gives +90. A zero v2 gives 0.
        return Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    //Fairly straight forward actually
    public static Vector3 GetPerpendicular2D(Vector3 direction, bool leftPerpendicular)
    {
        // Left maps (x, y) to (-y, x) and right to (y, -x). Example: up gives left (-1, 0). z is
        // unchanged.
        float yTemp = direction.x;          //Make the x value become the y value and the y value the x value
        direction.x = direction.y;
        direction.y = yTemp;

        if (leftPerpendicular)              //Then if that perpendicular is on the left, make the x value negative
            direction.x *= -1;
        else direction.y *= -1;             //Otherwise use it on the right
        return direction;
    }

    //Basically the same as GetPerpendicular2D, but a different axis to do with the compass
    public static Vector3 GetPerpendicular2DXZ(Vector3 direction, bool leftPerpendicular)
    {
        // Left maps (x, z) to (-z, x) and right to (z, -x). Example: forward gives (-1, 0, 0). y
        // is unchanged.
        float zTemp = direction.x;      //Make the x value become the z value and the z value the x value
        direction.x = direction.z;
        direction.z = zTemp;

        if (leftPerpendicular)          //Then if that perpendicular is on the left, make the x value negative
            direction.x *= -1;
        else direction.z *= -1;         //Otherwise use it on the right
        return direction;
    }

    //Formation functions!
    public void StartFormation( Formation.Type type ) {
        formation = new Formation( type , this);  //Create a new ship formation of the typoe given, this gameobject will be the leader
        // This flag makes FireWeapons relay to the formation and lets CheckAttackState run for
        // this ship.
        formationLeader = true;             //Set flags to identify this gameobject as the leader
    }

    public void JoinFormation(Formation formation, bool jumpIntoPosition = false)
    {
        if (formation == null)                      //Sometimes we call this method because we have formation != null, if we set it directly through the function we can check against nulls too!
        {
            Debug.LogError("Trying to add to a non existant formation!");
            return;
        }

        formation.AddMember(this);
        // Jumping into place also marks the ship inPosition.
        if (jumpIntoPosition)
            JumpIntoFormationPosition();            //Sometimes, we join a formation and want the ship to jump straight into position, ideal for something like at the start of the level/where enemies suddenly enter the round
    }

    //Move the ship straight into its correct position
    public void JumpIntoFormationPosition()
    {
      // Ring members go to their orbit point from CalculateOrbitTarget rather than to
      // followingOffset.
      if ( formation.type == Formation.Type.RingOfProtection ) { // Special case for RingOfProtection this way we can still orbit the leader around without its members getting too out of position.
        CalculateOrbitTarget();
        transform.position = targetPosition;
      } else {
        transform.position = formation.leader.transform.TransformPoint(followingOffset);      //Snap it straight back into position
        transform.rotation = formation.leader.transform.rotation;                             //And just copyCat your leaders rotation
      }
      // This shoudld still work for RingOfProtection but might not be totally ideal.
      inPosition = true;                                                                    //Register us being in position
    }
    private void CheckIfInCorrectPosition()
    {
        // Arrival means a squared distance under 1, so within 1 unit of the slot. The leader never
        // registers here.
        if ( !inPosition &&                                             //If Unity thinks we're not in position, and our member is not null, and we're not the formationLeader
            formation != null &&
            formation.members.Count > 0 &&
            !formationLeader &&
            Vector3.SqrMagnitude(transform.position - formation.leader.transform.TransformPoint(followingOffset)) < 1f)    //And we're close enough to our intended position
        {
            ShowInPosition();                                                           //Register that we're in our position
        }
    }

    public void ShowInPosition()
    {
        inPosition = true;                                          //Yup, we're in position alright!
        formation.RegisterInPosition();                                 //The formation also needs to keep track of the number of ships that are ready to attack
        // The gap to the slot at arrival is kept so FollowTarget can close it over SnapTime rather
        // than jump.
        subFollowingOffset = transform.position - formation.leader.transform.TransformPoint(followingOffset);
        // Same value as SnapTime, which FollowTarget divides by.
        subFollowTimer = 0.5f;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(targetPosition, 0.125f);      //For debug, remove for mobile
    }


    /// <summary>
    /// Rotates all the way in one call, bypassing the curl state and turn speed.
    /// </summary>
    public void FaceTarget(Vector3 targetPosition)
    {
        if (useXZAxis)
            transform.Rotate(rotationAxis, AngleSigned(transform.forward, targetPosition - transform.position, rotationAxis));
        else transform.Rotate(rotationAxis, AngleSigned(transform.up, targetPosition - transform.position, rotationAxis));
    }
    //Used for the Wandering Type = screen, so wander around the screen
    public static Vector3 ConvertInputToWorld(Camera camera, Vector3 startPoint)
    {
        Ray ray = camera.ScreenPointToRay(startPoint);
        RaycastHit hit;
        bool raycast = Physics.Raycast(ray, out hit);
        // Only a hit on a collider with exactly this name counts. A miss or any other hit returns
        // Vector3.zero, which collapses the screen wander ranges.
        if (raycast && hit.collider.name.Equals("Ground (For mouse clicks)"))
        {
            return ray.origin + ray.direction * hit.distance;
        }
        return Vector3.zero;
    }
}
