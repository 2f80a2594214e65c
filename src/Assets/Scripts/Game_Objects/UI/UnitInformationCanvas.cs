/*
 * Keeps a unit's info canvas at a fixed vertical offset from its parent ship and scales it by the
 * main camera's orthographic size times a zoom value from InputController, so its on-screen size
 * holds steady as the view zooms. Awake records the offset once. Update reapplies position,
 * rotation and scale every frame, and OnEnable does the same straight away so a re-shown canvas
 * starts in place rather than waiting for the next Update.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

public class UnitInformationCanvas : MonoBehaviour {

   Camera cam;
   Transform canvasTransform;
   float differenceY;
   float differenceX;
   float originalZ;
   float originalX;
   float originalRotationZ;
   Vector3 scaling;
   ShipUnit shipUnitScript;

   void Awake(){
     canvasTransform = GetComponent<RectTransform> ();
     // Check whether the faction UI sprite needs to spawn above or below the unit
     if(canvasTransform.position.y - transform.parent.position.y < 0){
       differenceY = canvasTransform.position.y - transform.parent.position.y;
     }
     if(canvasTransform.position.y - transform.parent.position.y >= 0){
       differenceY = transform.parent.position.y - canvasTransform.position.y;
     }
     originalZ = canvasTransform.position.z;
     originalX = canvasTransform.position.x;
     originalRotationZ = 0;

     differenceX = 0;

     scaling = new Vector3();

     cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

     shipUnitScript = transform.parent.Find("ShipSprite").GetComponent<ShipUnit>();
   }

    void Update() {
      canvasTransform.position = new Vector3(transform.parent.position.x + differenceX, transform.parent.position.y - differenceY, originalZ);
      canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);

      scaling = new Vector3 (cam.orthographicSize * InputController.instance.unitUIZoomValue, cam.orthographicSize * InputController.instance.unitUIZoomValue, 1);
      canvasTransform.localScale = scaling;
    }

    void OnEnable() {
        PreWarmPositionAndRotation();
    }

   public void PreWarmPositionAndRotation(){
        canvasTransform.position = new Vector3(transform.parent.position.x - differenceX, transform.parent.position.y - differenceY, originalZ);
        canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);

        if (InputController.instance != null)
        {
            scaling = new Vector3(cam.orthographicSize * InputController.instance.unitUIZoomValue, cam.orthographicSize * InputController.instance.unitUIZoomValue, 1);
        }
        canvasTransform.localScale = scaling;
    }
}
