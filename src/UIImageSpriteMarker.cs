using UnityEngine;

//Sits on a unit's image parts in the shop: where each image part joins the next (fraction of its width) and the unit it shows
public class UIImageSpriteMarker : MonoBehaviour {

    /// <summary>
    /// Fractions of the image part's width, so 0.5 marks its middle.
    /// </summary>
    public float image1SpriteMarker;
    public float image2SpriteMarker;
    public float image3SpriteMarker;
    public GameObject unitPrefab;
}
