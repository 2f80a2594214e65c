/*
 * At Start, shows the cost from the assigned hangar's playerHangar component in the child Text
 * named CostText.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class SubMenuHangarItem : MonoBehaviour {
    [TermsPopup]
    public string localizationTerm;
    public GameObject hangar, hangarIcon;
    Text costText;

    // Use this for initialization
    void Start () {
        costText = transform.Find("CostText").GetComponent<Text>();
        costText.text = hangar.GetComponent<playerHangar>().cost.ToString();
    }
}
