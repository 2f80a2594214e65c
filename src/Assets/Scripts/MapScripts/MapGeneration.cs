/*
 * Lays out the playing field for a game: it moves and shows the capture points of the chosen map,
 * and it places bases and the battlestation. BuildMap hides every child of capturePointsParent and
 * gets the layout from MapSetups.GetMap. It then moves and activates children in list order. The
 * map getters in MapSetups call the base setters here and write the wave-mode battlestation fields
 * through the static instance. The RandomBasePosition methods only read the slot fields, so a
 * setter must run before them; otherwise the slots hold their inspector values. Each placement
 * method moves only the GameObjects it is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGeneration : MonoBehaviour {

    /// <summary>
    /// Set in Awake. MapSetups writes base and battlestation values through it, so the most
    /// recently awakened MapGeneration receives them.
    /// </summary>
    public static MapGeneration instance;

    /// <summary>
    /// Its children are the capture points. BuildMap pairs child i with entry i of the map list by
    /// sibling order, so the order of children in the hierarchy decides which sector gets which
    /// position.
    /// </summary>
    public GameObject capturePointsParent;

    //POSITION POINTS
    public float basePosition1X;
    /// <summary>
    /// Six base slots stored as X/Y pairs and filled by the Set...Positions methods. The 1v1
    /// setters write only slots 1 and 2, so slots 3 to 6 keep whatever an earlier call left.
    /// </summary>
    public float basePosition1Y;
    public float basePosition2X;
    public float basePosition2Y;
    public float basePosition3X;
    public float basePosition3Y;
    public float basePosition4X;
    public float basePosition4Y;
    public float basePosition5X;
    public float basePosition5Y;
    public float basePosition6X;
    public float basePosition6Y;

    /// <summary>
    /// Target for SetBattlestationPositionForWaveMode. BuildMap resets these to 0, -17, and every
    /// map getter in MapSetups then overwrites them.
    /// </summary>
    public float battlestationPosXWaveMode;
    public float battlestationPosYWaveMode;



    /// <summary>
    /// Found once in Awake by the Battlestation tag. If no object carries that tag at that moment,
    /// it stays null and SetBattlestationPositionForWaveMode fails.
    /// </summary>
    private GameObject battlestation;


    // Use this for initialization
    private void Awake () {

        // Awake runs before Start on scene objects, so scripts that call BuildMap from Start can
        // already rely on instance.
        instance = this;
        battlestation = GameObject.FindWithTag("Battlestation");

    }

    /// <summary>
    /// Lays out the capture points for mapType in three steps. It hides every child, fetches the
    /// layout from MapSetups.GetMap (which also rewrites this object's base and battlestation
    /// fields), then moves and shows one child per list entry. The parent needs at least as many
    /// children as the list has entries, otherwise GetChild throws. Children past the list's count
    /// stay hidden.
    /// </summary>
    public void BuildMap(LevelData.MapType mapType)
    {
        // Without LevelData the method changes nothing. The map getters read
        // LevelData.instance.teamMode and would fail without it.
        if (LevelData.instance == null)
        {
            return;
        }

        //set initial values
        battlestationPosXWaveMode = 0f;
        battlestationPosYWaveMode = -17f;




        //disable all SECTORS
        for (int i = 0; i < capturePointsParent.transform.childCount; i++ )
        {
            // Hiding everything first means a shorter map leaves the extra children hidden. For
            // example, a 12-entry map after a 13-entry one keeps the 13th child inactive.
            capturePointsParent.transform.GetChild(i).gameObject.SetActive(false);
        }

        //get the current map setup
        List<SectorParameters> currentMap = MapSetups.GetMap(mapType);

        //activate all objects defined in the list and move the points accordingliy
        for (int i = 0; i < currentMap.Count; i++)
        {
            // Applied as a local position, so the coordinates are relative to capturePointsParent.
            // The Vector2 converts to a Vector3 with z = 0.
            Vector2 pos = new Vector2(currentMap[i].posX, currentMap[i].posY);
            capturePointsParent.transform.GetChild(i).transform.localPosition = pos;

            // Set before SetActive(true), so the flag is already in place when the child's
            // OnEnable callbacks run.
            capturePointsParent.transform.GetChild(i).GetComponent<CapturePointScript>().positionRandomized = currentMap[i].isRandomized;

            capturePointsParent.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
	
    /// <summary>
    /// Fills all six slots for 2v2. Four corners sit at x = ±22, with y 16 on top and -13 below;
    /// two middle slots sit at (0, 17) and (0, -17).
    /// </summary>
    public void SetBasePositionsAllOver()
    {
        basePosition1X = 22;
        basePosition1Y = 16;
        basePosition2X = -22;
        basePosition2Y = 16;
        basePosition3X = 22;
        basePosition3Y = -13;
        basePosition4X = -22;
        basePosition4Y = -13;
        basePosition5X = 0;
        basePosition5Y = 17;
        basePosition6X = 0;
        basePosition6Y = -17;
    }
    /// <summary>
    /// Puts the two 1v1 slots on opposite corners, chosen with equal odds: (22, 16) against (-22,
    /// -13), or (-22, 16) against (22, -13). Integer Random.Range excludes its upper bound, so
    /// Range(0, 2) yields 0 or 1.
    /// </summary>
    public void SetOppositeDiagonalPositions1v1()
    {
        int randomNumber = Random.Range(0, 2);

        if (randomNumber == 0)
        {
            basePosition1X = 22;
            basePosition1Y = 16;
            basePosition2X = -22;
            basePosition2Y = -13;
        }
        else
        {
            basePosition1X = -22;
            basePosition1Y = 16;
            basePosition2X = 22;
            basePosition2Y = -13;
        }
        
    }
    /// <summary>
    /// Left and right edges at the same height: (-20, -1) and (20, -1).
    /// </summary>
    public void SetSideBasePositions1v1()
    {
        basePosition1X = -20;
        basePosition1Y = -1;
        basePosition2X = 20;
        basePosition2Y = -1;
    }
    /// <summary>
    /// Top and bottom centre: (0, 17) and (0, -17).
    /// </summary>
    public void SetMiddleTopBottomBasePositions1v1()
    {
        basePosition1X = 0;
        basePosition1Y = 17;
        basePosition2X = 0;
        basePosition2Y = -17;
    }
    /// <summary>
    /// Side or top/bottom layout, each with chance 1/2.
    /// </summary>
    public void SetMiddleOrSidePositions1v1()
    {
        int randomNumber = Random.Range(0, 2);

        if (randomNumber == 0)
        {
            SetSideBasePositions1v1();
        }
        else
        {
            SetMiddleTopBottomBasePositions1v1();
        }
    }
    /// <summary>
    /// Side, top/bottom or diagonal layout, each with chance 1/3, since Range(0, 3) gives 0, 1 or
    /// 2.
    /// </summary>
    public void SetMiddleOrSideOrDiagonalPositions1v1()
    {
        int randomNumber = Random.Range(0, 3);

        if (randomNumber == 0)
        {
            SetSideBasePositions1v1();
        }
        else if (randomNumber == 1)
        {
            SetMiddleTopBottomBasePositions1v1();
        }
        else
        {
            SetOppositeDiagonalPositions1v1();
        }
    }



    /// <summary>
    /// Places two bases on one of five slot pairs: (1,4), (1,6), (5,3), (2,6) and (2,3). Each pair
    /// is used in both orders, giving ten outcomes with chance 1/10 each. With the
    /// SetBasePositionsAllOver values, case 2 puts base1 at (22, 16) and base2 at (0, -17). World
    /// positions get z = 0.
    /// </summary>
    public void RandomBasePositionAllOver(GameObject base1, GameObject base2)
    {
        //define the positional vectors
        Vector3 pos1 = new Vector3(basePosition1X, basePosition1Y, 0);
        Vector3 pos2 = new Vector3(basePosition2X, basePosition2Y, 0);
        Vector3 pos3 = new Vector3(basePosition3X, basePosition3Y, 0);
        Vector3 pos4 = new Vector3(basePosition4X, basePosition4Y, 0);
        Vector3 pos5 = new Vector3(basePosition5X, basePosition5Y, 0);
        Vector3 pos6 = new Vector3(basePosition6X, basePosition6Y, 0);

        //create a random number
        int randomNumber = Random.Range(0, 10);

        if (randomNumber == 0)
        {
            base1.transform.position = pos1;
            base2.transform.position = pos4;
        }
        else if (randomNumber == 1)
        {
            base1.transform.position = pos4;
            base2.transform.position = pos1;
        }
        else if (randomNumber == 2)
        {
            base1.transform.position = pos1;
            base2.transform.position = pos6;
        }
        else if (randomNumber == 3)
        {
            base1.transform.position = pos6;
            base2.transform.position = pos1;
        }
        else if (randomNumber == 4)
        {
            base1.transform.position = pos5;
            base2.transform.position = pos3;
        }
        else if (randomNumber == 5)
        {
            base1.transform.position = pos3;
            base2.transform.position = pos5;
        }
        else if (randomNumber == 6)
        {
            base1.transform.position = pos2;
            base2.transform.position = pos6;
        }
        else if (randomNumber == 7)
        {
            base1.transform.position = pos6;
            base2.transform.position = pos2;
        }
        else if (randomNumber == 8)
        {
            base1.transform.position = pos2;
            base2.transform.position = pos3;
        }
        else if (randomNumber == 9)
        {
            base1.transform.position = pos3;
            base2.transform.position = pos2;
        }
        
    }
    /// <summary>
    /// Reads only slots 1 and 2, which every 1v1 setter writes. It swaps them with chance 1/2, so
    /// neither base is tied to one slot.
    /// </summary>
    public void RandomBasePosition1v1(GameObject base1, GameObject base2)
    {
        //define the positional vectors
        Vector3 team1MemberPos1 = new Vector3(basePosition1X, basePosition1Y, 0);
        Vector3 team1MemberPos2 = new Vector3(basePosition2X, basePosition2Y, 0);

        //create a random number
        int randomNumber = Random.Range(0, 2);

        if (randomNumber == 0)
        {
            base1.transform.position = team1MemberPos1;
            base2.transform.position = team1MemberPos2;
        }
        else if (randomNumber == 1)
        {
            base1.transform.position = team1MemberPos2;
            base2.transform.position = team1MemberPos1;
        }
    }
    /// <summary>
    /// Sorts four bases into slots 1 to 4 so that teammates share one side: in each case one team
    /// gets slots 1 and 3, the other slots 2 and 4. With the SetBasePositionsAllOver values, slots
    /// 1 and 3 lie at x = 22 and slots 2 and 4 at x = -22, so case 0 puts team 1 on the right. Null
    /// members are skipped, so fewer than four bases can be passed.
    /// </summary>
    public void RandomBasePositionTwoVSTwo(GameObject team1Member1, GameObject team1Member2, GameObject team2Member1, GameObject team2Member2)
    {
        //define the positional vectors
        Vector3 pos1 = new Vector3(basePosition1X, basePosition1Y, 0);
        Vector3 pos2 = new Vector3(basePosition2X, basePosition2Y, 0);
        Vector3 pos3 = new Vector3(basePosition3X, basePosition3Y, 0);
        Vector3 pos4 = new Vector3(basePosition4X, basePosition4Y, 0);

        //create a random number
        int randomNumber = Random.Range(0, 4);

        if (randomNumber == 0)
        {
            if (team1Member1 != null)
            {
                team1Member1.transform.position = pos1;
            }
            if (team1Member2 != null)
            {
                team1Member2.transform.position = pos3;
            }
            if (team2Member1 != null)
            {
                team2Member1.transform.position = pos2;
            }
            if (team2Member2 != null)
            {
                team2Member2.transform.position = pos4;
            }
        }
        else if (randomNumber == 1)
        {
            if (team1Member1 != null)
            {
                team1Member1.transform.position = pos4;
            }
            if (team1Member2 != null)
            {
                team1Member2.transform.position = pos2;
            }
            if (team2Member1 != null)
            {
                team2Member1.transform.position = pos1;
            }
            if (team2Member2 != null)
            {
                team2Member2.transform.position = pos3;
            }
        }
        else if (randomNumber == 2)
        {
            if (team1Member1 != null)
            {
                team1Member1.transform.position = pos2;
            }
            if (team1Member2 != null)
            {
                team1Member2.transform.position = pos4;
            }
            if (team2Member1 != null)
            {
                team2Member1.transform.position = pos3;
            }
            if (team2Member2 != null)
            {
                team2Member2.transform.position = pos1;
            }
        }
        else if (randomNumber == 3)
        {
            if (team1Member1 != null)
            {
                team1Member1.transform.position = pos3;
            }
            if (team1Member2 != null)
            {
                team1Member2.transform.position = pos1;
            }
            if (team2Member1 != null)
            {
                team2Member1.transform.position = pos2;
            }
            if (team2Member2 != null)
            {
                team2Member2.transform.position = pos4;
            }
        }
        else
        {
            if (team1Member1 != null)
            {
                team1Member1.transform.position = pos1;
            }
            if (team1Member2 != null)
            {
                team1Member2.transform.position = pos3;
            }
            if (team2Member1 != null)
            {
                team2Member1.transform.position = pos4;
            }
            if (team2Member2 != null)
            {
                team2Member2.transform.position = pos2;
            }
        }

    }

    /// <summary>
    /// Keeps the battlestation's current z and moves only x and y. It uses whatever wave-mode
    /// values are stored at call time.
    /// </summary>
    public void SetBattlestationPositionForWaveMode()
    {
        Vector3 battlestationPos = new Vector3(battlestationPosXWaveMode, battlestationPosYWaveMode, battlestation.transform.position.z);
        battlestation.transform.position = battlestationPos;
    }
}
