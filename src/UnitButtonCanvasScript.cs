/*
 * Rescales this canvas every frame in step with the main camera's orthographic size, so its
 * on-screen size stays the same as the view zooms.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitButtonCanvasScript : MonoBehaviour
{

    Camera cam;

    float zoomValue;

    Vector3 scaling;
    RectTransform canvasTransform;

    // Use this for initialization
    void Awake()
    {
        scaling = new Vector3();
        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        // Ratio of starting scale to camera size; e.g. scale 0.5 at size 5 gives 0.1, so a later
        // size of 10 yields scale 1.
        zoomValue = transform.GetComponent<RectTransform>().localScale.x / cam.orthographicSize;
        canvasTransform = transform.GetComponent<RectTransform>();
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {       
        scaling = new Vector3(cam.orthographicSize * zoomValue, cam.orthographicSize * zoomValue, 1f);
        canvasTransform.localScale = scaling;
    }

}
