/*
 * Recentres the main camera by clicking the minimap image. Start caches the image's rect size and
 * computes size ratios against InputController's bounds. OnPointerDown maps the clicked local
 * point to a world position using InputController's map size, moves Camera.main there and asks
 * InputController to recompute its camera bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MiniMapPosition : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float heightRatio;
    private float widthRatio;

    private float imgHeight;
    private float imgWidth;

    void Start()
    {
        CalculateImageToMapRatio();
    }

    /// <summary>
    /// Rect size is read once, so later resizing of the image is not reflected in the cached width
    /// and height. heightRatio is maxY divided by half the scaled image height; with maxY 19,
    /// height 200 and scale 1 it is 0.19.
    /// </summary>
    void CalculateImageToMapRatio()
    {
        imgHeight = GetComponent<RectTransform>().rect.height;
        imgWidth = GetComponent<RectTransform>().rect.width;
        float miniMapScale = 1;

        if (MiniMap.instance != null)
        {
            miniMapScale = MiniMap.instance.GetComponent<RectTransform>().localScale.x;
        }

        heightRatio = InputController.instance.maxY / ((imgHeight * miniMapScale) / 2);
        widthRatio = InputController.instance.maxX / ((imgWidth * miniMapScale) / 2);
    }

    public void OnPointerDown(PointerEventData ped)
    {
        Vector2 localPoint;
        // Returns without moving when the screen point can't be projected onto the image's rect
        // plane.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), ped.position, ped.pressEventCamera, out localPoint))
            return;

        float mapRatio = InputController.instance.mapX / InputController.instance.mapY;

        // Local x divided by half the image width: with width 200, a local x of 50 gives 0.5, and
        // map width 80 then sets camera x to 0.5 × 32 = 16.
        float posXPercent = (localPoint.x) / ((imgWidth) / 2);
        // Half the height is divided by mapX/mapY: with height 200 and a map of 80 by 50 (ratio
        // 1.6), a local y of 50 gives 50 / 62.5 = 0.8, so camera y becomes 0.8 × 20 = 16.
        float posYPercent = (localPoint.y) / ((imgHeight) / 2 / mapRatio);

        Camera.main.transform.position = new Vector3(posXPercent * (InputController.instance.mapX / 2.5f), posYPercent * (InputController.instance.mapY / 2.5f), Camera.main.transform.position.z);

        // Called after the move so InputController re-applies its bounds to the new position.
        InputController.instance.CalculateCameraBoundSettings();
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }
}
