/*
 * Shows one alert object at a time, for four real-time seconds, when an event happens at a world
 * position outside the main camera's view. A battlestation alert replaces any other alert unless
 * one is already showing. Other kinds show only when no alert is showing. Awake publishes the
 * component through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SituationMessages : MonoBehaviour {
    
    public static SituationMessages instance;
    public GameObject battlestationUnderAttack;
    public GameObject unitCompleted;
    public GameObject stationCompleted;
    public GameObject unitUnderAttack;
    public GameObject stationUnderAttack;
    private bool showingMessage = false;

    public enum SituationMessage {
        BattlestationUnderAttack,
        UnitCompleted,
        UnitUnderAttack,
        StationUnderAttack,
        StationCompleted
    };

    private void Awake() {
        instance = this;
    }

    public void IndicateMessage(SituationMessage situationMessage, Vector3 objectPosition) {
        // Coroutines cannot start on an inactive object, so calls are ignored while it is
        // disabled.
        if (!gameObject.activeInHierarchy) {
            // Do nothing i don't exist
            return;   
        }
        Vector3 screenPos = Camera.main.WorldToViewportPoint(objectPosition);
        // Viewport x and y run from 0 to 1 inside the view, and z is positive in front of the
        // camera; e.g. (0.5, 0.5, 10) counts as on screen, so no alert is raised.
        bool isOnScreen = screenPos.z > 0 && screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1;


        if (isOnScreen) {
            //Send message not necessary
            return;
        }

        if (situationMessage == SituationMessage.BattlestationUnderAttack && !battlestationUnderAttack.activeSelf) {
            // A stopped ShowMessageForTime never hides its own object, so
            // DeactivateAllMessageObjects clears whatever was showing.
            StopAllCoroutines();
            DeactivateAllMessageObjects();

            StartCoroutine(ShowMessageForTime(battlestationUnderAttack, 4));

        } else if (!battlestationUnderAttack.activeSelf) {
            // showingMessage stays true until the running coroutine ends, so these alerts never
            // interrupt one already shown.
            if (situationMessage == SituationMessage.StationUnderAttack && !showingMessage) {
                StopAllCoroutines();
                DeactivateAllMessageObjects();
                StartCoroutine(ShowMessageForTime(stationUnderAttack, 4));
            } else if (situationMessage == SituationMessage.UnitUnderAttack && !showingMessage) {
                StopAllCoroutines();
                DeactivateAllMessageObjects();
                StartCoroutine(ShowMessageForTime(unitUnderAttack, 4));
            } else if (situationMessage == SituationMessage.UnitCompleted && !showingMessage) {
                StopAllCoroutines();
                DeactivateAllMessageObjects();
                StartCoroutine(ShowMessageForTime(unitCompleted, 4));
            } else if (situationMessage == SituationMessage.StationCompleted && !showingMessage) {
                StopAllCoroutines();
                DeactivateAllMessageObjects();
                StartCoroutine(ShowMessageForTime(stationCompleted, 4));
            }
        }

    }

    IEnumerator ShowMessageForTime(GameObject messageObject, float timeToShow) {
        showingMessage = true;
        messageObject.SetActive(true);
        // A realtime wait lets the alert expire even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(timeToShow);
        messageObject.SetActive(false);        
        showingMessage = false;
    }

    void DeactivateAllMessageObjects() {
        battlestationUnderAttack.SetActive(false);
        unitCompleted.SetActive(false);
        unitUnderAttack.SetActive(false);
        stationUnderAttack.SetActive(false);
        stationCompleted.SetActive(false);
    }
}
