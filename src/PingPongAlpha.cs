/*
 * Pulses the alpha of an Image or, failing that, a SpriteRenderer on the same object, reapplying
 * the colour captured in Awake each frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class PingPongAlpha : MonoBehaviour
{
    private Color assetColor;
    private Image assetImage;
    private SpriteRenderer assetSprite;
    private bool isUI;

    void Awake()
    {
        if (GetComponent<Image>() != null)
        {
            assetColor = transform.GetComponent<Image>().color;
            assetImage = transform.GetComponent<Image>();
            isUI = true;
        }
        else if (GetComponent<SpriteRenderer>() != null)
        {
            assetColor = transform.GetComponent<SpriteRenderer>().color;
            assetSprite = transform.GetComponent<SpriteRenderer>();
            isUI = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        PingPongAssetAlpha();
    }

    private void PingPongAssetAlpha()
    {
        // PingPong yields 0 to 0.2, so alpha swings between 0.6 and 0.8, completing a full cycle
        // every 0.8 seconds. Real time keeps it moving when timeScale is 0.
        assetColor.a = Mathf.PingPong(Time.realtimeSinceStartup * .5f, 0.2f) - 0.2f + 0.8f;

        if (isUI == true)
        {
            assetImage.color = assetColor;
        }
        else
        {
            assetSprite.color = assetColor;
        }
    }
}
