/*
 * Holds the fixed layouts for the normal game mode and selects one by LevelData.MapType. GetMap
 * dispatches to a builder that first configures MapGeneration.instance: it chooses the base slots
 * (by team mode on the 2v2 maps) and the wave-mode battlestation position. The builder then
 * returns a new list of SectorParameters. MapGeneration.BuildMap applies list entry i to capture
 * point child i, so list order and length must fit the children under capturePointsParent. The
 * builders need MapGeneration.instance to exist, and the 2v2 maps also need LevelData.instance.
 */
using System.Collections.Generic;
using UnityEngine;


//THIS CLASS CONTAIN THE DIFFERENT MAPS TO BE LOADED IN THE NORMAL GAME MODE
public class MapSetups {

    public static MapSetups instance;

    /// <summary>
    /// Picks the layout builder for mapType. Each builder also writes into MapGeneration.instance,
    /// so calling this changes that object's state even before the list is used. A type not matched
    /// here logs a message and falls back to the Scattered2v2 layout, including its base setup.
    /// </summary>
    public static List<SectorParameters> GetMap(LevelData.MapType mapType)
    {
        
        if (mapType == LevelData.MapType.Scattered2v2)
        {
            return GetMapScattered2v2();
        }
        else if (mapType == LevelData.MapType.ThreeCloseCP2v2)
        {
            return GetMapThreeCloseCP2v2();
        }
        else if (mapType == LevelData.MapType.CloseCPLines2v2)
        {
            return GetMapCloseCPLines2v2();
        }
        else if (mapType == LevelData.MapType.TwoCloseCPDiamondMiddle2v2)
        {
            return GetMapTwoCloseCPDiamondMiddle2v2();
        }
        else if (mapType == LevelData.MapType.DiamondMiddleLine1v1)
        {
            return GetMapDiamondMiddleLine1v1();
        }
        else if (mapType == LevelData.MapType.DiamondMiddleLine1v1Side)
        {
            return GetMapDiamondMiddleLine1v1Side();
        }
        else if (mapType == LevelData.MapType.Tutorial)
        {
            return GetTutorialMap();
        }
        



        //default map
        Debug.Log("BUG in map building, returning default map");
        return GetMapScattered2v2();
    }

    public static List<SectorParameters> GetMapScattered2v2()
    {

        // Any team mode other than twoVStwo gets the two diagonal 1v1 slots. This needs both
        // LevelData.instance and MapGeneration.instance.
        if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo)
        {
            MapGeneration.instance.SetBasePositionsAllOver();
        }
        else
        {
            MapGeneration.instance.SetOppositeDiagonalPositions1v1();
        }


        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -17f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();
        
        // Entry order is child order: entry 0 moves the first capture point child, and so on
        // through all 13 entries. Only entries 1, 2, 4 and 5 carry the randomized flag, which
        // BuildMap copies to CapturePointScript.positionRandomized.
        mapParamters.Add(new SectorParameters(-20f, 5f, false));
        mapParamters.Add(new SectorParameters(-9f, -1.5f, true));
        mapParamters.Add(new SectorParameters(10f, -1.5f, true));
        mapParamters.Add(new SectorParameters(20f, 6f, false));
        mapParamters.Add(new SectorParameters(0f, -11f, true));
        mapParamters.Add(new SectorParameters(0f, 5.5f, true));
        mapParamters.Add(new SectorParameters(9f, 13f, false));
        mapParamters.Add(new SectorParameters(-9f, 13f, false));
        mapParamters.Add(new SectorParameters(23f, -6f, false));
        mapParamters.Add(new SectorParameters(-21f, -6f, false));
        mapParamters.Add(new SectorParameters(-11f, -16f, false));
        mapParamters.Add(new SectorParameters(11f, -16f, false));
        mapParamters.Add(new SectorParameters(0f, -1f, false));

        return mapParamters;
    }
    /// <summary>
    /// Same base and battlestation setup as Scattered2v2, with 13 points and none randomized.
    /// </summary>
    public static List<SectorParameters> GetMapThreeCloseCP2v2()
    {

        if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo)
        {
            MapGeneration.instance.SetBasePositionsAllOver();
        }
        else
        {
            MapGeneration.instance.SetOppositeDiagonalPositions1v1();
        }


        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -17f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        // Listed in groups of three around the four corners: upper left, upper right, lower right,
        // lower left. The last entry, (0, -1), sits near the centre.
        mapParamters.Add(new SectorParameters(-20f, 5f, false));
        mapParamters.Add(new SectorParameters(-10f, 6.5f, false));
        mapParamters.Add(new SectorParameters(-6f, 13f, false));
        mapParamters.Add(new SectorParameters(21f, 6f, false));
        mapParamters.Add(new SectorParameters(12f, 6.6f, false));
        mapParamters.Add(new SectorParameters(7.6f, 13f, false));
        mapParamters.Add(new SectorParameters(10f, -15f, false));
        mapParamters.Add(new SectorParameters(12f, -8.5f, false));
        mapParamters.Add(new SectorParameters(22f, -6f, false));
        mapParamters.Add(new SectorParameters(-22f, -6f, false));
        mapParamters.Add(new SectorParameters(-12f, -16f, false));
        mapParamters.Add(new SectorParameters(-13f, -7f, false));
        mapParamters.Add(new SectorParameters(0f, -1f, false));

        return mapParamters;
    }
    /// <summary>
    /// Has 12 points, so a 13th child stays hidden. The wave-mode battlestation is at (0, -12)
    /// instead of the (0, -17) used by four of the seven maps.
    /// </summary>
    public static List<SectorParameters> GetMapCloseCPLines2v2()
    {

        if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo)
        {
            MapGeneration.instance.SetBasePositionsAllOver();
        }
        else
        {
            MapGeneration.instance.SetOppositeDiagonalPositions1v1();
        }


        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -12f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        // Entries form roughly mirrored left/right pairs, e.g. (-21, 5) with (21, 5) and (-21, -6)
        // with (21, -6).
        mapParamters.Add(new SectorParameters(-21f, 5f, false));
        mapParamters.Add(new SectorParameters(-5.5f, 4f, false));
        mapParamters.Add(new SectorParameters(-5f, 13f, false));
        mapParamters.Add(new SectorParameters(21f, 5f, false));
        mapParamters.Add(new SectorParameters(7f, 4f, false));
        mapParamters.Add(new SectorParameters(7.6f, 13f, false));
        mapParamters.Add(new SectorParameters(6.8f, -16f, false));
        mapParamters.Add(new SectorParameters(7f, -6f, false));
        mapParamters.Add(new SectorParameters(21f, -6f, false));
        mapParamters.Add(new SectorParameters(-21f, -6f, false));
        mapParamters.Add(new SectorParameters(-6.6f, -16f, false));
        mapParamters.Add(new SectorParameters(-6f, -6f, false));

        return mapParamters;
    }
    /// <summary>
    /// The only map whose 1v1 setup can pick any of the three 1v1 layouts. It has 12 points, none
    /// randomized.
    /// </summary>
    public static List<SectorParameters> GetMapTwoCloseCPDiamondMiddle2v2()
    {

        if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo)
        {
            MapGeneration.instance.SetBasePositionsAllOver();
        }
        else
        {
            MapGeneration.instance.SetMiddleOrSideOrDiagonalPositions1v1();
        }


        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -17f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        mapParamters.Add(new SectorParameters(-21f, 6.6f, false));
        mapParamters.Add(new SectorParameters(-10f, 0f, false));
        mapParamters.Add(new SectorParameters(-10f, 13f, false));
        mapParamters.Add(new SectorParameters(21f, 6f, false));
        mapParamters.Add(new SectorParameters(0f, 8f, false));
        mapParamters.Add(new SectorParameters(15f, 13f, false));
        mapParamters.Add(new SectorParameters(13f, -15f, false));
        mapParamters.Add(new SectorParameters(10f, 0f, false));
        mapParamters.Add(new SectorParameters(21f, -7f, false));
        mapParamters.Add(new SectorParameters(-21f, -8f, false));
        mapParamters.Add(new SectorParameters(-14f, -16f, false));
        mapParamters.Add(new SectorParameters(0f, -10f, false));

        return mapParamters;
    }
    /// <summary>
    /// Never reads the team mode. It always sets the two 1v1 slots, either side or top/bottom with
    /// equal odds.
    /// </summary>
    public static List<SectorParameters> GetMapDiamondMiddleLine1v1()
    {

        MapGeneration.instance.SetMiddleOrSidePositions1v1();

        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -17f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        // Entries 2 to 4 lie on x = 0. The rest come in roughly mirrored left/right pairs, such as
        // (-13.5, -1) with (13.5, -1).
        mapParamters.Add(new SectorParameters(-7.5f, 11f, false));
        mapParamters.Add(new SectorParameters(7.5f, 11f, false));
        mapParamters.Add(new SectorParameters(0f, 7.5f, false));
        mapParamters.Add(new SectorParameters(0f, -1f, false));
        mapParamters.Add(new SectorParameters(0f, -9f, false));
        mapParamters.Add(new SectorParameters(7f, -15f, false));
        mapParamters.Add(new SectorParameters(-7.5f, -15f, false));
        mapParamters.Add(new SectorParameters(-13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(-17f, -18f, false));
        mapParamters.Add(new SectorParameters(16.5f, -17.5f, false));
        mapParamters.Add(new SectorParameters(17.5f, 15f, false));
        mapParamters.Add(new SectorParameters(-16.5f, 14f, false));

        return mapParamters;
    }
    /// <summary>
    /// Always uses the side layout, with bases at (-20, -1) and (20, -1) and no random choice. The
    /// battlestation goes to (0, -10).
    /// </summary>
    public static List<SectorParameters> GetMapDiamondMiddleLine1v1Side()
    {
        MapGeneration.instance.SetSideBasePositions1v1();
        

        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -10f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        mapParamters.Add(new SectorParameters(-7.5f, 6.5f, false));
        mapParamters.Add(new SectorParameters(7.5f, 6.5f, false));
        mapParamters.Add(new SectorParameters(0f, 11.5f, false));
        mapParamters.Add(new SectorParameters(0f, -1f, false));
        mapParamters.Add(new SectorParameters(0f, -16f, false));
        mapParamters.Add(new SectorParameters(7f, -9f, false));
        mapParamters.Add(new SectorParameters(-8f, -8.5f, false));
        mapParamters.Add(new SectorParameters(-13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(-18.5f, -12.5f, false));
        mapParamters.Add(new SectorParameters(-17.5f, 10f, false));
        mapParamters.Add(new SectorParameters(18.5f, -9.5f, false));
        mapParamters.Add(new SectorParameters(18f, 8f, false));

        return mapParamters;
    }
    /// <summary>
    /// Sets no base slots, so they keep their previous values. It moves the battlestation first,
    /// using the wave-mode values stored at that moment (0, -17 when reached through BuildMap,
    /// which sets them just before). Only then does it set the fields to 0, -10 for any later call.
    /// </summary>
    public static List<SectorParameters> GetTutorialMap()
    {
        MapGeneration.instance.SetBattlestationPositionForWaveMode();

        //battlestation position
        MapGeneration.instance.battlestationPosXWaveMode = 0f;
        MapGeneration.instance.battlestationPosYWaveMode = -10f;

        //create a parameter list containing the map info
        List<SectorParameters> mapParamters = new List<SectorParameters>();

        // Same points as the DiamondMiddleLine1v1Side list, except entries 4, 5, 6 and 9 to 12,
        // which differ only in y.
        mapParamters.Add(new SectorParameters(-7.5f, 6.5f, false));
        mapParamters.Add(new SectorParameters(7.5f, 6.5f, false));
        mapParamters.Add(new SectorParameters(0f, 11.5f, false));
        mapParamters.Add(new SectorParameters(0f, -1f, false));
        mapParamters.Add(new SectorParameters(0f, -10f, false));
        mapParamters.Add(new SectorParameters(7f, -18f, false));
        mapParamters.Add(new SectorParameters(-8f, -18f, false));
        mapParamters.Add(new SectorParameters(-13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(13.5f, -1f, false));
        mapParamters.Add(new SectorParameters(-18.5f, -6f, false));
        mapParamters.Add(new SectorParameters(-17.5f, 5f, false));
        mapParamters.Add(new SectorParameters(18.5f, -6f, false));
        mapParamters.Add(new SectorParameters(18f, 4.5f, false));

        return mapParamters;
    }
}
