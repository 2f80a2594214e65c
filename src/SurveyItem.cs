/*
 * A click passes this item's survey to CloudManager and marks this object as the selected survey
 * entry.
 */
using UnityEngine;
using static LanriTo.SurveyService;

public class SurveyItem : MonoBehaviour {
    public Survey survey;
    
    public void OnClickTakeSurvey() {
        CloudManager.instance.BuildSurvey(survey);
        CloudManager.instance.currentSelectedSurveyUIItem = gameObject;
    }
}
