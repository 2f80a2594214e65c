/*
 * Serializable save record of one ship or station. It holds identity, position and Z rotation,
 * hull and shield, marines, cost, AI orders, repair state, engine look and the items in its slots.
 */
using System.Collections.Generic;

[System.Serializable]
public class SavedObject
{
	public enum ObjectType { Ship, Station }

	public ObjectType objectType;
	public string race;
	public string tag;
	public string objectName;
	public string faction;
	public int unitID;
	public string designSaveList;

	public float positionX;
	public float positionY;
	public float positionZ;
	public float rotationZ;

	public float hullAmount;
	public float shieldAmount;
	public float maxHullAmount;
	public float maxShieldAmount;
	public float maxHullAmountOriginal;
	public float maxShieldAmountOriginal;
	public int amountMarines;
	public int amountMarinesOriginal;
	public int cost;
	public int originalCost;
	public bool isClone;
	public bool isSavedDesign;
	public bool originalValuesSet;
	public bool doNotSave;

	public string shipAIshipBehavior;
	public string shipAIshipAttackBehavior;
	public string shipAIshipTargetBehavior;
	public string shipAIShipState;
	/// <summary>
	/// The AI's target point, split into X, Y and Z like the position.
	/// </summary>
	public float shipAIVectorTargetX;
	public float shipAIVectorTargetY;
	public float shipAIVectorTargetZ;
	public bool ceaseFireEnabled;

	public bool unitInRepair;
	public float savedRepairAmountLeft;
	public float savedRepairTimeLeft;
	public string capturePointParent;
	public string buildPositionParent;

	public float engineOriginalRotation;
	/// <summary>
	/// The engine colour, stored as four float channels.
	/// </summary>
	public float engineColorR;
	public float engineColorG;
	public float engineColorB;
	public float engineColorA;
	public float teleportTimerSliderValue;

	/// <summary>
	/// One record per slotted item. The list starts empty, so items can be added directly.
	/// </summary>
	public List<SavedItem> savedItems = new List<SavedItem>();

	public SavedObject() {}
}
