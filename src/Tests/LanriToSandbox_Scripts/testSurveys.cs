using UnityEngine;
using System.Collections.Generic;
using LanriTo;

/// <summary>
/// Checks the survey service: Start sets credentials, callback and user id, then asks for open
/// surveys. Each open survey id received is then checked for participation, and received surveys
/// are logged question by question.
/// </summary>
public class testSurveys : MonoBehaviour, SurveyService.SurveyCallback {

	private SurveyService surveys;

	public void onOpenListReceived (List<long> openSurveyIds){
		foreach (var id in openSurveyIds) {
			Debug.Log("open survey id:" + id);
			// One participation request per id; each answer comes back through
			// onCanParticipateReceived.
			surveys.getCanParticipate(id);
		}
	}

	public void onSurveyAnswersSent (long surveyId){
		Debug.Log("survey " + surveyId + " answered");
	}

	public void onCanParticipateReceived (long surveyId, bool canParticipate){
		Debug.Log("can participate in survey:" + surveyId + " " + canParticipate);
	}
	
	public void onSurveyReceived (SurveyService.Survey survey){
		Debug.Log ("survey received:" + survey.surveyId);
		foreach (var q in survey.questions) {
			Debug.Log("question:" + q.question + 
				" type:" + q.type);
			// Only choice questions list their choices; other types log just the question text and
			// type.
			if (q.type == SurveyService.QuestionType.Choice) {
				foreach (var c in q.choices) {
					Debug.Log("choice:"+ c.choiceId + " " + c.text);
				}
			}
		}
	}
	
	private void answerRandomly(SurveyService.Survey survey){
		foreach (var q in survey.questions) {
			if (q.type == SurveyService.QuestionType.Choice) {
				int i = Random.Range(0, q.choices.Count);
				survey.answer(q, q.choices[i]);
			} else {
				survey.answer(q, "this is my answerr");
			}
		}
		surveys.sendAnswers(survey);
	}
	
	// Use this for initialization
	void Start () {
		string app = "APP_ID_PLACEHOLDER_3";
		string key = "SECRET_KEY_PLACEHOLDER_3";
		
		string userId = "dummy@mail.example";
	
		surveys = gameObject.AddComponent<SurveyService>();
		surveys.setApp(app, key);
		// The callback is set before refreshOpenSurveys, so the open list has a receiver when it
		// arrives.
		surveys.setSurveyServiceCallback(this);
		surveys.myId = userId;
		surveys.refreshOpenSurveys();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
