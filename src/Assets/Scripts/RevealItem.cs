using UnityEngine;


//This whole class is to allow the additional research check that shows up without the player
// Updated to account for the additional method of making a unit being always showable

public class RevealItem : MonoBehaviour {
   
	/// <summary>
	/// None keeps the item always shown; other values gate it in RevealItemScript.
	/// </summary>
	public RevealItemScript.ShowOnConditionMet showOnConditionMet;
}
