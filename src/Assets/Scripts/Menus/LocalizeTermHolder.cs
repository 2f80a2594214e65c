/*
 * Stores two localization term keys, each picked in the inspector from the I2 Localization term
 * popup.
 */
using UnityEngine;


public class LocalizeTermHolder : MonoBehaviour
{
    [I2.Loc.TermsPopup]
    public string _Title;

    [I2.Loc.TermsPopup]
    public string _Term;
}
