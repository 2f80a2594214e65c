using UnityEngine;
using UnityEngine.UI;

public class BuildQueueItem : MonoBehaviour {

	public Button button;
	private GameObject unit;
	public bool underConstruction;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// An item that is under construction ignores clicks, so it can never become the selected item.
	/// </summary>
	public void OnClickItemButton()
	{
		//This must be a turret that is being built currently, the user should not be able to do stuff with it
		if (underConstruction == true)
		{
			return;
		}

		//Sets all of the other colors to their original hightlight color
		for (int i = 0; i < UnitInformation.instance.buildQueueContentParent.transform.childCount; i++) 
		{
			// Every child of the queue parent must carry an Image, or this throws partway through
			// the loop.
			UnitInformation.instance.buildQueueContentParent.transform.GetChild (i).GetComponent<Image> ().color = button.colors.highlightedColor;
		}

		//Sets the build queue item to it's pressed color because it has been clicked
		transform.GetComponent<Image> ().color = button.colors.pressedColor;

		//Sets selectedBuildQueueItem to this game object
		UnitInformation.instance.selectedBuildQueueItem = gameObject;

		//Sets the selectedBuildQueueItemIndex to the child index of this
		UnitInformation.instance.selectedBuildQueueItemIndex = transform.GetSiblingIndex();
	}

	public void SetAndDrawUnitItem(GameObject go, int index)
	{
		unit = go;

		DrawSprites itemQueueDraw = transform.Find ("QueueItem").GetComponent<DrawSprites> ();
		itemQueueDraw.objectToDrawFrom = go;
		itemQueueDraw.AddSpriteObjectsToList ();
		itemQueueDraw.DrawSpritesFromObjectToUI ();

		//Sets up button disable for build queue item if the build turret is building and this is first in queue
		if (index == 0)
		{
			// Only the first queue entry can be locked, and a Completed phase locks it as well as
			// Building.
			if (UnitInformation.instance.selectedBuildTurret.buildPhase == BuildTurretScript.BuildPhase.Building
			    || UnitInformation.instance.selectedBuildTurret.buildPhase == BuildTurretScript.BuildPhase.Completed)
			{
				button.interactable = false;
				underConstruction = true;
				transform.Find ("UnderConstructionIcon").gameObject.SetActive (true);
			}
		}
	}
}
