/*
 * Opens the address stored in linkAddress when its button's click handler is called.
 */
using UnityEngine;

public class NewsItem : MonoBehaviour
{
    public string linkAddress;

	public void OnClickLinkButton()
    {
        Application.OpenURL(linkAddress);
    }
}
