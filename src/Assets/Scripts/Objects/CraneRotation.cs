/*
 * Turns crane1 about its local Z axis from a rest angle near zero out to one of two end angles and
 * back, picking the side at random each cycle, and only moves while the parent's Revealer reports
 * it revealed by the player. Update runs a loop of flags: pickRandomSide chooses a side, then the
 * crane turns until the end angle, WaitToRotateBack waits holdTime and sets rotateBack, RotateBack
 * turns the other way until the angle is under 5, and WaitToStartRotating waits holdTime again and
 * rearms the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraneRotation : MonoBehaviour {
    public float rotationSpeed;
    public float holdTime;
    public GameObject crane1;
    private int randomInt;
    private bool doRotationToMine;
    private bool waitToRotateBack;
    private bool rotateBack;
    private bool pickRandomSide;
    private bool rotatingLeft;
    private bool rotatingRight;
    /// <summary>
    /// Holds the accumulated target angles; z is added to and subtracted from without wrapping,
    /// which Quaternion.Euler accepts, while the eulerAngles read back for the checks always lie in
    /// 0..360.
    /// </summary>
    private Vector3 rotationVector = new Vector3();
    private Revealer capturePointRevealer;

    private void Awake () {
        // The crane must sit under a parent that carries a Revealer, since Update reads it every
        // frame.
        capturePointRevealer = transform.parent.GetComponent<Revealer>();
    }

    // Use this for initialization
    private void Start () {
        rotationVector = crane1.transform.localRotation.eulerAngles;
        doRotationToMine = true;
        pickRandomSide = true;
    }

    // Update is called once per frame
    private void Update () {
        if (!capturePointRevealer.isRevealedByPlayer) {
            return;
        }

        if (doRotationToMine && !waitToRotateBack && pickRandomSide) {
            // The int overload of Random.Range excludes the max, giving 0..10: values 6..10 (5 of
            // 11) turn right and 0..5 (6 of 11) turn left.
            randomInt = Random.Range(0, 11);
            pickRandomSide = false;

            if (randomInt > 5) {
                rotatingRight = true;
                rotatingLeft = false;
            } else if (randomInt <= 5) {
                rotatingRight = false;
                rotatingLeft = true;
            }
        }


        if (doRotationToMine && rotatingRight && !waitToRotateBack) {
            RotateToRightMineHole();
        } else if (doRotationToMine && rotatingLeft && !waitToRotateBack) {
            RotateToLeftMineHole();
        }


        if (rotateBack) {
            RotateBack();
        }
    }

    private void RotateToRightMineHole () {
        // Turning right lowers z from about 0, so the reading wraps to 359 and counts down; it
        // keeps turning while the reading is below 5 or above 245 and stops once it reaches 245 or
        // less. A start angle outside those bands ends the turn at once.
        if (crane1.transform.localRotation.eulerAngles.z > 245 || crane1.transform.localRotation.eulerAngles.z < 5) {
            rotationVector.z -= Time.deltaTime * rotationSpeed;
            crane1.transform.localRotation = Quaternion.Euler(rotationVector);
        } else {
            // Setting waitToRotateBack stops Update from calling this again, so the wait coroutine
            // starts once per cycle.
            StartCoroutine(WaitToRotateBack());
            doRotationToMine = false;
            waitToRotateBack = true;
        }
    }

    private void RotateToLeftMineHole () {
        // Mirror of the right turn: z rises from about 0 and the turn stops once the reading
        // reaches 124 or more.
        if (crane1.transform.localRotation.eulerAngles.z < 124 || crane1.transform.localRotation.eulerAngles.z > 355) {
            rotationVector.z += Time.deltaTime * rotationSpeed;
            crane1.transform.localRotation = Quaternion.Euler(rotationVector);
        } else {
            StartCoroutine(WaitToRotateBack());
            doRotationToMine = false;
            waitToRotateBack = true;
        }
    }

    private void RotateBack () {
        // rotatingLeft and rotatingRight still hold the side picked for this cycle, so the return
        // turns the opposite way.
        if (rotatingLeft) {
            rotationVector.z -= Time.deltaTime * rotationSpeed;
            crane1.transform.localRotation = Quaternion.Euler(rotationVector);
        } else if (rotatingRight) {
            rotationVector.z += Time.deltaTime * rotationSpeed;
            crane1.transform.localRotation = Quaternion.Euler(rotationVector);
        }

        if (crane1.transform.localRotation.eulerAngles.z > -5) {
            // The return ends as soon as the reading drops under 5; clearing rotateBack here means
            // WaitToStartRotating starts only once.
            if (crane1.transform.localRotation.eulerAngles.z < 5 && rotateBack) {
                rotateBack = false;
                StartCoroutine(WaitToStartRotating());
            }
        }
    }

    private IEnumerator WaitToRotateBack () {
        yield return new WaitForSeconds(holdTime);
        rotateBack = true;
    }

    private IEnumerator WaitToStartRotating () {
        yield return new WaitForSeconds(holdTime);
        rotateBack = false;
        doRotationToMine = true;
        // Re-enabling pickRandomSide makes the next revealed Update pick a fresh side.
        pickRandomSide = true;
        waitToRotateBack = false;
    }
}
