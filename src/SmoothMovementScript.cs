using UnityEngine;

/// <summary>
/// Places this model child each frame from the parent Rigidbody2D's position plus its velocity
/// scaled by how far the frame is past the last physics step. The parent must have a Rigidbody2D.
/// </summary>
public class SmoothMovementScript : MonoBehaviour
{


    Rigidbody2D trueShipTransform;
    Transform shipModelTransform;
    Rigidbody2D theRigidBody;

    Vector2 previousPosition;

    //For FPS calculation
    int frameCounter = 0;
    float framesSum = 0;
    /// <summary>
    /// Seconds per frame averaged over the window, not frames per second.
    /// </summary>
    float avgFrameTime = 0;
    /// <summary>
    /// Ring buffer of the last 5 frame times. Slots not yet written stay 0.
    /// </summary>
    float[] frameArray = new float[5]; // 5 is window Size

    void Awake()
    {
        // Rigidbody is actual ship, transform is model. 
        trueShipTransform = transform.parent.GetComponent<Rigidbody2D>();
        shipModelTransform = transform;
        // Holds the same parent Rigidbody2D as trueShipTransform.
        theRigidBody = transform.parent.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        CalculateAverageFrameRate();

        //Time.time is the "game time" from game start, and fixedTime is "game play time" (time without pausing time, or stopping it). This is pretty complex because updates are usually non-deterministic.  We execute a fixed upddate at times t=0, 0.02, 0.04, and then execute an update at various intermediate times say t=0.01, 0.015, 0.027, and 0.035.  Logically, the amount of time between the regular fixed updates (0.02s) is often greater than update time (ex. from 0.015 to 0.027 s is only 0.012 s).  Because of this inconsistency, we need to lerp our ship so that it will have a smooth return to actual position after a fixed update (shows t=0.00, 0.01, 0.015, 0.020).  Interpolation calculates an additional co-ordinate that we use when the update gets called.  At a high level, this co-ordinate keeps an object close to fixed update positions as much as possible so that the object does not fly away without bounds.  You can think of this co-ordinate as the point an object travels to when update is called.


        float interpolation = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;

        //set the ship to smoothly map to the position using the formula
        transform.position = theRigidBody.position + (theRigidBody.velocity * Time.fixedDeltaTime * interpolation);
        
    }
    void FixedUpdate()
    {
        
        previousPosition = trueShipTransform.position;
       
    }
    //Used to Calculate FPS
    void CalculateAverageFrameRate()
    {
        frameCounter++;
        // Increment happens before the wrap, so the first frame writes slot 1 and slot 0 is
        // written after slot 4.
        frameCounter = frameCounter % 5; // Window Size

        frameArray[frameCounter] = Time.deltaTime;

        framesSum = 0;
        for (int i = 0; i<frameArray.Length; i++)
        {
            framesSum += frameArray[i];
        }

        // Always divides by 5, so early values read low. After one frame of 0.02 s the average is
        // 0.004 s.
        avgFrameTime = framesSum / 5; // Window Size
    }


}
