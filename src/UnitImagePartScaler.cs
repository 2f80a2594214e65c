/*
 * Shows a selected unit in a preview box built from up to three image parts placed side by side.
 * OnClickUnit and SetDefault take a source object whose child count (3, 2, or otherwise 1) decides
 * how many parts are copied, and LoadUnitImages fills the sprites and overlap markers from its
 * UIImageSpriteMarker. SetImageRatios, which must run after that, sizes all parts by one shared
 * scale that fits their total texture width into the box and shifts parts 2 and 3 so they overlap.
 * The unit's prefab then goes to UnitInformation, which refreshes its statistics.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitImagePartScaler : MonoBehaviour {

    /// <summary>
    /// One shared instance; a second copy destroys its GameObject, though the rest of its Awake
    /// still runs that frame because Unity defers Destroy.
    /// </summary>
    public static UnitImagePartScaler instance; 

    public GameObject imageParts;
    public GameObject defaultImageParts;
    
    Image image1;
    Image image2;
    Image image3;

    /// <summary>
    /// Fractions of part widths that set the overlap; static, so every instance shares them.
    /// </summary>
    public static float image1SpriteMarker;
    public static float image2SpriteMarker;
    public static float image3SpriteMarker;

    public Image image1ToLoad;
    public Image image2ToLoad;
    public Image image3ToLoad;

    float widthImage1, widthImage2, widthImage3;
    float heightImage1, heightImage2, heightImage3;
    float totalUnitWidth, maxWidthScale;
   
    float image1And2TotalWidth;
    float rePositionImage2xPos, rePositionImage3xPos;
   
    float unitImageRectTransformWidth;


    RectTransform unitImageRectTransform;
    RectTransform image1RectTransform, image2RectTransform, image3RectTransform;

    GameObject unitImageParts;

    public Button defaultUnitButton;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }

        unitImageParts = transform.Find("UnitImageParts").gameObject;

        image1 = unitImageParts.transform.Find("ImagePart1").GetComponent<Image>();
        image2 = unitImageParts.transform.Find("ImagePart2").GetComponent<Image>();
        image3 = unitImageParts.transform.Find("ImagePart3").GetComponent<Image>();

        unitImageRectTransform = unitImageParts.GetComponent<RectTransform>();
        image1RectTransform = unitImageParts.transform.Find("ImagePart1").GetComponent<RectTransform>();
        image2RectTransform = unitImageParts.transform.Find("ImagePart2").GetComponent<RectTransform>();
        image3RectTransform = unitImageParts.transform.Find("ImagePart3").GetComponent<RectTransform>();
        
    }

   

    /// <summary>
    /// The argument replaces the imageParts field, which CalculateTotalUnitWidth and
    /// CalculateScaling later read for the child count.
    /// </summary>
    public void OnClickUnit(GameObject imageParts)
    {
        this.imageParts = imageParts;
        LoadUnitImages();
        SetImageRatios();
        UnitInformation.instance.unitPrefab = imageParts.GetComponent<UIImageSpriteMarker>().unitPrefab;
        UnitInformation.instance.RefreshStatistics();
    }

    

    public void SetImageRatios()
    {
        unitImageRectTransformWidth = unitImageRectTransform.sizeDelta.x;
        
        widthImage1 = image1.sprite.texture.width;
        widthImage2 = image2.sprite.texture.width;
        widthImage3 = image3.sprite.texture.width;

        heightImage1 = image1.sprite.texture.height;
        heightImage2 = image2.sprite.texture.height;
        heightImage3 = image3.sprite.texture.height;

        CalculateTotalUnitWidth(); 
        CalculateScaling();

        // One shared scale keeps the parts' proportions; heights follow the widths, so the box
        // height plays no part in the fit.
        image1RectTransform.sizeDelta = new Vector2(widthImage1 * maxWidthScale, heightImage1 * maxWidthScale);
        image2RectTransform.sizeDelta = new Vector2(widthImage2 * maxWidthScale, heightImage2 * maxWidthScale);
        image3RectTransform.sizeDelta = new Vector2(widthImage3 * maxWidthScale, heightImage3 * maxWidthScale);
       
        // Part 2 lands at image1SpriteMarker of part 1's width, and part 3 at image2SpriteMarker
        // along part 2 minus image3SpriteMarker of its own width; e.g. scaled widths 100, 80, 60
        // with markers 0.9, 0.75, 0.5 put part 2 at x 90 and part 3 at 180 − (10 + 50) = 120.
        rePositionImage2xPos = (1f - image1SpriteMarker) * image1RectTransform.sizeDelta.x;

        rePositionImage3xPos = (1f - image2SpriteMarker) * image2RectTransform.sizeDelta.x;
        rePositionImage3xPos += image3SpriteMarker * image3RectTransform.sizeDelta.x;

        image2RectTransform.anchoredPosition = new Vector3((image1RectTransform.sizeDelta.x - rePositionImage2xPos), 0, 0);
        image3RectTransform.anchoredPosition = new Vector3((image1RectTransform.sizeDelta.x + image2RectTransform.sizeDelta.x) - (rePositionImage2xPos + rePositionImage3xPos), 0, 0);

    }

    public void LoadUnitImages()
    {
        ResetAllImages();

        // The source's child count picks how many parts are shown; any count other than 3 or 2,
        // including 0, counts as one part and still needs an ImagePart1 child.
        if(imageParts.transform.childCount == 3)
        {
            image1.gameObject.SetActive(true);
            image2.gameObject.SetActive(true);
            image3.gameObject.SetActive(true);

            image1SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image1SpriteMarker;
            image2SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image2SpriteMarker;
            image3SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image3SpriteMarker;

            image1ToLoad = imageParts.transform.Find("ImagePart1").GetComponent<Image>();
            image2ToLoad = imageParts.transform.Find("ImagePart2").GetComponent<Image>();
            image3ToLoad = imageParts.transform.Find("ImagePart3").GetComponent<Image>();

            image1.sprite = image1ToLoad.sprite;
            image2.sprite = image2ToLoad.sprite;
            image3.sprite = image3ToLoad.sprite;

        }
        else if(imageParts.transform.childCount == 2)
        {
            image1.gameObject.SetActive(true);
            image2.gameObject.SetActive(true);

            image1SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image1SpriteMarker;
            image2SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image2SpriteMarker;

            image1ToLoad = imageParts.transform.Find("ImagePart1").GetComponent<Image>();
            image2ToLoad = imageParts.transform.Find("ImagePart2").GetComponent<Image>();

            image1.sprite = image1ToLoad.sprite;
            image2.sprite = image2ToLoad.sprite;

        }
        else
        {
            image1.gameObject.SetActive(true);

            image1SpriteMarker = imageParts.GetComponent<UIImageSpriteMarker>().image1SpriteMarker;

            image1ToLoad = imageParts.transform.Find("ImagePart1").GetComponent<Image>();

            image1.sprite = image1ToLoad.sprite;

        }
    }

    void ResetAllImages()
    {
        // Markers 1, 1, 0 add no overlap in SetImageRatios for parts that are not loaded, and all
        // parts stay hidden until LoadUnitImages shows the ones it fills.
        image1SpriteMarker = 1f;
        image2SpriteMarker = 1f;
        image3SpriteMarker = 0f;

        image1.gameObject.SetActive(false);
        image2.gameObject.SetActive(false);
        image3.gameObject.SetActive(false);
    }


    public void SetDefault()
    {
        // Selects the default unit's button, then runs the same load, layout and statistics steps
        // as OnClickUnit using defaultImageParts.
        defaultUnitButton.Select();
        imageParts = defaultImageParts;
        LoadUnitImages();
       
        SetImageRatios();
        UnitInformation.instance.unitPrefab = defaultImageParts.GetComponent<UIImageSpriteMarker>().unitPrefab;
        UnitInformation.instance.RefreshStatistics();
    }

    void CalculateTotalUnitWidth()
    {


        // Only the loaded parts count toward the width, matching the branches in LoadUnitImages.
        if(imageParts.transform.childCount == 3)
        {
            totalUnitWidth = widthImage1 + widthImage2 + widthImage3;    
        }
        else if(imageParts.transform.childCount == 2)
        {
            totalUnitWidth = widthImage1 + widthImage2;
        }
        else
        {
            totalUnitWidth = widthImage1;
        }
    }

    void CalculateScaling()
    {
        // The margin depends on part count: three parts fill about 91% of the box width, two fill
        // all of it and one about 83%; e.g. one part 250 wide in a 300-wide box gives 300 / (250 ×
        // 1.2) = 1.
        if (imageParts.transform.childCount == 3)
        {
            maxWidthScale = unitImageRectTransformWidth / (totalUnitWidth * 1.1f); //the 1.1f is set with trial and error so borders show and the ship doesnt overflow the box
        }
        else if (imageParts.transform.childCount == 2)
        {
            maxWidthScale = unitImageRectTransformWidth / (totalUnitWidth * 1f);
        }
        else
        {
            maxWidthScale = unitImageRectTransformWidth / (totalUnitWidth * 1.2f);
        }
    }
}
