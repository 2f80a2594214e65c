/// <summary>
/// Serializable player options: audio levels and mutes, camera scroll, pan and zoom speeds,
/// fog-of-war lightness, interface toggles, key bindings and the last screen size.
/// </summary>
[System.Serializable]
public class SavedOptionsSettings 
{
	/// <summary>
	/// Numeric settings start at zero, so a new instance holds no usable volume or speed until it
	/// is filled in.
	/// </summary>
	public float musicVolume = 0;
	public float soundVolume = 0;
	public bool edgeScroll;
	public float edgeScrollSpeed = 0;
	public float panSpeed = 0;
	public float zoomSpeed = 0;
	public float fogOfWarLightnessValue = 0;
	
	public bool musicMuted = false;
	public bool soundMuted = false;
	public bool minimapEnabled;
	public bool autoDeselectOnMoveCommand = false;
	public bool enableSquadButtons;

	//Hot Keys
	public string pause;
	/// <summary>
	/// Each binding is text and stays null until it is assigned.
	/// </summary>
	public string speed1X;
	public string speed2X;
	public string speed4X;
	public string openReinforcementMenu;
	public string openResearchMenu;
	public string openUpgradeMenu;
	public string revealBuildButtons;
	public string revealRepairButtons;

	public string keyZoomIn;
	public string keyZoomOut;
	
	public string panMapUp;
	public string panMapLeft;
	public string panMapDown;
	public string panMapRight;

	public string panMap;
	public string action;
	public string selectUnit;
	public string stopSelectedUnits;
	public string selectAllShipsInScreen;
	public string addUnitSelection;
	public string removeUnitSelection;
	public string redefineControlGroup;
	
	public string controlGroup1;
	public string controlGroup2;
	public string controlGroup3;
	public string controlGroup4;
	public string controlGroup5;
	public string controlGroup6;

	public int savedCurrentScreenWidth;
	public int savedCurrentScreenHeight;

	public SavedOptionsSettings() { }
}
