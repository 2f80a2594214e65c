/*
 * Keeps an ordered list of SpaceshipAI members and gives each one a movement mode and a following
 * offset from its list index and the formation type. Members come in through AddLeader and
 * AddMember, and both end in InitialiseFormation. Each member's speed is then driven through
 * SetTargetSpeed, whose State moves from LiningUp to CatchingUp to Formed. RegisterInPosition sets
 * inFormation once every member after index 0 reports inPosition. The leader is whichever member
 * positionLeaderIndex points at.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections; 

//fight in formation with other enemies

[System.Serializable]
public class Formation
{
	public enum Type
	{
		None,
		V,
		CurvedV,
		RingOfProtection,
		Line,
		Last,
	}

	public enum State
	{
		LiningUp,
		CatchingUp,
		Formed,
	}

	[HideInInspector]
	public State state;
    public Type type;
	private float formationFlyingDistance;
    private float formationDepth;
    [HideInInspector]
    public bool inFormation;
	/// <summary>
	/// Set by AddLeader to the member count at that moment, which is the index the next appended
	/// member receives.
	/// </summary>
	private int positionLeaderIndex;//which formation member handles the target position 

    public float FormationFlyingDistance
	{
		get
		{
			return formationFlyingDistance;
		}
		set
		{
            formationFlyingDistance = value;
			// The loop starts at 1 because InitialiseFormation returns early for index 0 in the V,
			// CurvedV and Line types, so only followers get new offsets.
			for (int i = 1; i < members.Count; i++)
			{
				InitialiseFormation(members[i], i);
			}
		}
	}

    public float FormationDepth
    {
        get
        {
            return formationDepth;
        }
        set
        {
            formationDepth = value;
            for (int i = 1; i < members.Count; i++)
            {
                InitialiseFormation(members[i], i);
            }
        }
    }

    public SpaceshipAI leader
	{
		get
		{
			return members[positionLeaderIndex];
		}
	}

	[HideInInspector]
	public List<SpaceshipAI> members = new List<SpaceshipAI>();

    public float targetSpeedWhilstForming = 0.75f;

    public Formation(Type type, SpaceshipAI leader)
	{
        this.type = type;

		AddLeader(leader, false);
    }

	public void AddLeader(SpaceshipAI leader, bool jumpIntoPosition)
	{
		// Recorded before JoinFormation runs, so the index is fixed before anything else touches
		// the list.
		positionLeaderIndex = members.Count;

        leader.formation = this;
        leader.formationLeader = true;
        leader.JoinFormation(this, jumpIntoPosition);
	}

	public void ChangeFormation(Type type, bool jumpIntoPosition = false)
	{
		this.type = type;
		
		// With jumpIntoPosition set, each member is snapped straight after its own offset is
		// recomputed, not after the whole loop.
		for (int i = 0; i < members.Count; i++)
		{
			InitialiseFormation(members[i], i);

			if(jumpIntoPosition)
			{
				members[i].JumpIntoFormationPosition();
			}
		}
	}

	/// <summary>
	/// Index 0 keeps its current moving type for V, CurvedV and Line. For RingOfProtection every
	/// member, index 0 included, switches to OrbitPosition and gets no offset.
	/// </summary>
	public void InitialiseFormation(SpaceshipAI member, int myIndexWithinFormation)
    {
        member.indexWithinFormation = myIndexWithinFormation;

        if (type == Type.V || type == Type.CurvedV)
        {
			if (myIndexWithinFormation == 0)
			{
                return;
			}

            member.movingType = SpaceshipAI.MovingType.FollowTarget;
			if (type == Type.V)
			{
				member.followingOffset = CalculateVFormationOffset(myIndexWithinFormation);
			}
			else
			{
				member.followingOffset = CalculateCurvedVFormationOffset(myIndexWithinFormation);
			}
        }
        else if(type == Type.RingOfProtection)
        {
			member.movingType = SpaceshipAI.MovingType.OrbitPosition;

			if (myIndexWithinFormation == 0)
			{
				return;
			}
		}
		else if(type == Type.Line)
		{
			if (myIndexWithinFormation == 0)
			{
				return;
			}

			member.movingType = SpaceshipAI.MovingType.FollowTarget;
            member.followingOffset = CalculateLineFormationOffset(myIndexWithinFormation);
		}
	}

	private Vector3 CalculateLineFormationOffset(int myIndexWithinFormation)
    {
		if(leader.useXZAxis)
		{
        	// Members trail straight behind one another, for example depth 5 and index 3 gives (0,
        	// 0, -15).
        	return new Vector3(0, 0, formationDepth * (myIndexWithinFormation * -1));
		}
		else
		{
			return new Vector3(0, formationDepth * (myIndexWithinFormation * -1), 0);
		}
    }

	private int GetVisualFormationIndex(int myIndexWithinFormation)
    {
		// Folds list indices into alternating sides of the centre: 0→0, 1→-1, 2→1, 3→-2, 4→2.
		// Integer division of (index+1)/2 gives the row, and the sign depends on whether the index
		// is odd or even.
		return ((myIndexWithinFormation + 1) / 2) * (myIndexWithinFormation % 2 == 0 ? 1 : -1);
    }

    //this part isn't as generic as it could be, but it treats the leader as the top of the v, so if we changed formation around there would be problems
    private Vector3 CalculateVFormationOffset(int myIndexWithinFormation)
    {
		if (leader.useXZAxis)
		{
			// Index 3 with flying distance 2 and depth 5 gives x = 2 × -2 = -4 and depth 5 × -2 =
			// -10. The depth row is (index+1)/2 computed in integer maths before negating.
			return new Vector3(formationFlyingDistance * GetVisualFormationIndex(myIndexWithinFormation),
				0,
				formationDepth * ((myIndexWithinFormation + 1) / 2 * -1));
		}
		else
		{
			return new Vector3(formationFlyingDistance * GetVisualFormationIndex(myIndexWithinFormation),
                formationDepth * ((myIndexWithinFormation + 1) / 2 * -1),
				0);
		}
    }

	private Vector3 CalculateCurvedVFormationOffset(int myIndexWithinFormation)
    {
		// The arc is a circle of radius formationDepth whose centre sits one depth behind the
		// leader.
		Vector3 startPoint = (leader.useXZAxis ? Vector3.forward : Vector3.up) * formationDepth * -1;
		// Here formationFlyingDistance acts as an angle step in radians. For visual index 0 the
		// angle is -1.5π, so cos is 0 and sin is 1, and the point lands exactly on the leader at
		// zero offset.
		float angle = formationFlyingDistance * GetVisualFormationIndex(myIndexWithinFormation) - (Mathf.PI * 1.5f);
		if(leader.useXZAxis)
		{
			return startPoint + new Vector3(formationDepth * Mathf.Cos(angle), 0, formationDepth * Mathf.Sin(angle));
		}
		else
		{
			return startPoint + new Vector3(formationDepth * Mathf.Cos(angle), formationDepth * Mathf.Sin(angle), 0);
		}
    }

    public void AddMember(SpaceshipAI member)
    {
        member.formation = this;
        members.Add(member);

        // The new member's index is its position after the append, which is Count - 1.
        InitialiseFormation(member, members.Count - 1);
        
        if (type != Type.RingOfProtection)//if the formation is a RingOfProtection, it's members don't need to line up
        {
            state = State.CatchingUp;
            inFormation = false;
        
            // The leader slows so that the new member can reach its slot.
            leader.acceleration.SetNewTargetSpeed(targetSpeedWhilstForming);
        }
    }

	public void RegisterInPosition()
	{
		if(inFormation)
		{
			return;
		}

		// Starts at 1, so the member at index 0 is never required to be in position.
		for (int i = 1; i < members.Count; i++)
		{
			if(!members[i].inPosition)
			{
				return;
			}
		}

		inFormation = true;
	}

	//this treats the leaders position as the top corner of the V, with it's following position set inline with it's target
	public Vector3 CalculateRelativeTargetPosition(Vector3 targetPosition)
	{
		if (type == Type.V)
		{
			// The offset is computed for positionLeaderIndex. For index 0 the V offset is zero, so
			// the result is the faced target point itself.
			Vector3 localFollowingOffset = CalculateVFormationOffset(positionLeaderIndex);
			//create a temporary object positioned and orientated as the leader will be when they go to their target position
			Vector3 currentRotation = members[0].transform.eulerAngles;
			Vector3 originalPosition = members[0].transform.position;
			// The leader's transform is moved and rotated temporarily so that TransformPoint can
			// express the offset in the orientation it will have at the target. Both values are
			// restored before returning.
			members[0].FaceTarget(targetPosition);
			members[0].transform.position = targetPosition;
			//add the offset
			Vector3 generatedTargetPosition = members[0].transform.TransformPoint(localFollowingOffset);
			
			//reset the position and rotation of the leader
			members[0].transform.eulerAngles = currentRotation;
			members[0].transform.position = originalPosition;
			return generatedTargetPosition;
		}

		return targetPosition;//fallback if that formation type isn't supported
	}

	public void RegisterTurn(Vector3 targetPosition)
	{
	}

	public void FireWeapons(bool firing)
	{
		// Only followers that have reached their slot fire. Index 0 is never fired from here.
		for (int i = 1; i < members.Count; i++)
        {
            if (members[i].inPosition)
			{
                members[i].FireWeapons(firing);
			}
        }
	}

    /// <summary>
    /// Called per member, so the state can change partway through a round of calls.
    /// </summary>
    public void SetTargetSpeed(SpaceshipAI member)
    {
        switch (state)
        {
            case State.LiningUp:
			{
				if(!member.formationLeader)
				{
					member.acceleration.SetNewTargetSpeed(targetSpeedWhilstForming);
				}

                // The state only advances when every follower is already inPosition.
                RegisterInPosition();

				if(inFormation)
				{
					state = State.CatchingUp;
                    leader.acceleration.SetNewTargetSpeed(1.0f);
                    Debug.LogError("catching");
				}
                else if(member.formationLeader)
                {
                    member.acceleration.SetNewTargetSpeed(targetSpeedWhilstForming);
                }
            }
            break;
            case State.CatchingUp:
            {
				if(member.formationLeader)
				{
					leader.acceleration.SetNewTargetSpeed(inFormation ? 1.0f : targetSpeedWhilstForming);
                    break;
				}

				if (!member.inPosition)
				{
					//does this think we've stopped too early?
					if(Vector3.SqrMagnitude(member.transform.position - member.targetPosition) < 1 * member.transform.localScale.x)
					{
						member.ShowInPosition();
						member.acceleration.AllowBraking(true);
						// The brake speed is capped by the maximum speed of the member at index 0.
						member.acceleration.StopAtPosition(member.targetPosition, 0, members[0].acceleration.maxSpeed);
						RegisterInPosition();

						if (inFormation)
						{
							// When the last follower arrives, the leader returns to full speed, or
							// stops if its finish type is Stop.
							state = State.Formed;
	                        leader.acceleration.SetNewTargetSpeed(1);
							if(leader.finishFlyingType == SpaceshipAI.FinishFlyingType.Stop)
							{
								leader.acceleration.StopAtPosition(leader.targetPosition, 0, leader.acceleration.maxSpeed);
							}
						}
						break;
					}
				}

				//still need to catch up
				if(!member.formationLeader)//don't slow the leader down
				{
					// A follower still short of its slot runs at full speed to close the gap.
					member.acceleration.SetNewTargetSpeed(1);
				}
            }
            break;
            case State.Formed:
            {
                if (member.formationLeader)
                {
					member.acceleration.SetNewTargetSpeed(1);
                }
                break;
            }
        }
    }

    //this is needed for when one member in the formation leaves to go kamikaze
    IEnumerator CheckIfStillFormed()
    {
        // Polls every quarter second and keeps going only while the leader is moving faster than
        // 0.001.
        yield return new WaitForSeconds(0.25f);

        if(leader.acceleration.currentSpeed > 0.001f)
        {
            bool stillFormed = true;
            for (int i = 0; i < members.Count; i++)
            {
                if (!members[i].formationLeader)
                {
                    // Uses the same squared-distance-against-scale test as SetTargetSpeed. The
                    // first follower that drifts out drops the formation back to CatchingUp and
                    // slows the leader.
                    if (Vector3.SqrMagnitude(members[i].transform.position - members[i].targetPosition) > 1 * members[i].transform.localScale.x)
                    {
                        SetFormationState(State.CatchingUp);
                        leader.acceleration.SetNewTargetSpeed(targetSpeedWhilstForming);
                        stillFormed = false;
                        break;
                    }
                }
            }
            if(stillFormed)
            {
                // Formation is not a MonoBehaviour, so the next check runs on the leader's
                // coroutine scheduler.
                leader.StartCoroutine(CheckIfStillFormed());
            }
        }
    }

    void SetFormationState(State state)
    {
        this.state = state;
        // Clearing inFormation makes RegisterInPosition recheck every follower again.
        inFormation = false;
    }
}
