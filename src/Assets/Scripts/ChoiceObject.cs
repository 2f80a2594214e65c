using UnityEngine;
using System.Collections;
using static LanriTo.SurveyService;
using UnityEngine.UI;

public class ChoiceObject : MonoBehaviour {
	public Survey surveyObject;
	public Question q;
	public Choice c;


	// Use this for initialization
	void Start () {
		StartCoroutine (MoveCaretToLastChild ());
	}

	public void OnClickChoiceButton() {

		// The sibling index tells CloudManager which choice under the parent was clicked.
		CloudManager.instance.OnClickFeedbackChoice (transform.parent.gameObject, transform.GetSiblingIndex ());
		surveyObject.answer (q, c);
	}

	public void OnSetFreeText() {
		surveyObject.answer (q, transform.Find ("InputText").GetComponent<InputField> ().text);			
	}

	//sets the caret object to the last child of the message window -- this causes the caret to appear just below the instruction text
	IEnumerator MoveCaretToLastChild() {
		// Waiting for the end of the frame lets children added during this frame exist before the
		// caret is moved below them.
		yield return new WaitForEndOfFrame ();
		GameObject caret = null;
		for (int i = 0; i < transform.childCount; i++) {
			string t = transform.GetChild (i).name;
			// Only the first child whose name contains "Caret" is moved.
			if (t.Contains ("Caret")) {
				caret = transform.GetChild (i).gameObject;
				break;
			}
		}
		if (caret != null) {
			caret.transform.SetAsLastSibling ();
		}
	}

}
