/*
 * Scene-wide minimap holder exposed through the static instance. It keeps the minimap camera, its
 * UI holder, the parent for unit markers and the marker sprites that MiniMapItem reads. Enabling
 * or disabling toggles the camera and holder together and mirrors the state into
 * InGameOptionsScript.instance.minimapEnabled, which markers check before moving. On handheld
 * mobile devices the minimap is moved to a fixed anchored position at startup.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour
{
    public static MiniMap instance;

    public Camera miniMapCamera;
    public GameObject miniMapHolder;
    public GameObject miniMapItemsParent;
    public Sprite shipSprite;
    public Sprite fighterSprite;
    public Sprite stationSprite;
    public Sprite battlestationSprite;
    public Sprite capturePointSprite;

    void Awake()
    {
        instance = this;

        if (Application.isMobilePlatform)
        {
            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                SetMobilePosition();
            }
        }
    }

    public void DisableMiniMap()
    {
        miniMapCamera.gameObject.SetActive(false);
        miniMapHolder.SetActive(false);
        InGameOptionsScript.instance.minimapEnabled = false;
    }

    public void EnableMiniMap()
    {
        miniMapCamera.gameObject.SetActive(true);
        miniMapHolder.SetActive(true);
        InGameOptionsScript.instance.minimapEnabled = true;
    }

    public void SetMobilePosition()
    {
        // Fixed offset applied relative to the RectTransform's anchors; it is not derived from the
        // screen size.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5, 100);
    }
}
