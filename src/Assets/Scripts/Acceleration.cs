using UnityEngine;

namespace LorraNex
{
    //Speeds a unit up towards its target speed and brakes it to a stop at a position; SpaceshipAI flies at currentSpeed
    public class Acceleration : MonoBehaviour
    {
        public float currentSpeed;
        public float targetSpeed;
        public float acceleration = 1f;     //speed gained per second
        public float brakingSpeed = 1f;     //speed lost per second while braking
        public float maxSpeed = 1f;
        public float originalMaxSpeed;      //maxSpeed before research bonuses
        public bool isBraking;

        private bool brakingAllowed = true;
        private bool hasStopPosition;
        private Vector3 stopPosition;
        private float stopDistance;

        void Awake()
        {
            originalMaxSpeed = maxSpeed;
        }

        //fraction of maxSpeed, 0 to 1; a new speed order drops an earlier stop position
        public void SetNewTargetSpeed(float fraction)
        {
            // Clamp01 caps the order, so 1.5 gives maxSpeed and -1 gives 0.
            targetSpeed = maxSpeed * Mathf.Clamp01(fraction);
            hasStopPosition = false;
            isBraking = false;
        }

        //brake so that the unit comes to rest stopDistance short of the position
        public void StopAtPosition(Vector3 position, float stopDistance)
        {
            stopPosition = position;
            this.stopDistance = stopDistance;
            hasStopPosition = true;
        }

        public void StopAtPosition(Vector3 position, float stopDistance, float speed)
        {
            StopAtPosition(position, stopDistance);
            targetSpeed = Mathf.Min(speed, maxSpeed);
        }

        public void AllowBraking(bool allow)
        {
            brakingAllowed = allow;
            if (!allow)
            {
                isBraking = false;
            }
        }

        //called each frame while the unit moves
        public void CalculateSpeed()
        {
            // Once braking has begun, the distance is no longer checked until the unit stops.
            if (hasStopPosition && brakingAllowed && !isBraking)
            {
                float distance = Vector3.Distance(transform.position, stopPosition) - stopDistance;
                // Stopping distance is v²/(2·brakingSpeed): at speed 4 with brakingSpeed 1 this is
                // 8 units. The Max guards against division by zero.
                float brakingDistance = currentSpeed * currentSpeed / (2f * Mathf.Max(brakingSpeed, 0.0001f));
                if (distance <= brakingDistance)
                {
                    isBraking = true;
                }
            }

            if (isBraking)
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, brakingSpeed * Time.deltaTime);
                // MoveTowards lands exactly on 0, so the equality test is met.
                if (currentSpeed == 0f)
                {
                    //stopped: wait for the next speed order
                    hasStopPosition = false;
                    isBraking = false;
                    targetSpeed = 0f;
                }
            }
            else
            {
                // Slowing toward a lower target uses brakingSpeed, not acceleration.
                float change = currentSpeed < targetSpeed ? acceleration : brakingSpeed;
                // The target is capped by maxSpeed again, so lowering maxSpeed also limits a
                // target set earlier.
                currentSpeed = Mathf.MoveTowards(currentSpeed, Mathf.Min(targetSpeed, maxSpeed), change * Time.deltaTime);
            }
            currentSpeed = Mathf.Max(0f, currentSpeed);
        }
    }
}
