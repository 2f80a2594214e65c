/*
 * Scrolls the credits content up by 20 units per real second; unscaled time keeps it moving even
 * while Time.timeScale is zero.
 */
using UnityEngine;

public class CreditsWindow : MonoBehaviour {
    public GameObject scrollContent;
    private RectTransform scrollContentRectTransform;

    private void Awake () {
        scrollContentRectTransform = scrollContent.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    private void Update () {
        scrollContentRectTransform.position = new Vector3(scrollContentRectTransform.position.x, scrollContentRectTransform.position.y + Time.unscaledDeltaTime * 20.0f, scrollContentRectTransform.position.z);
    }
}
