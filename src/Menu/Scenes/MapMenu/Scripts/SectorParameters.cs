/*
 * Holds one sector's local position and randomized flag, which MapGeneration.BuildMap applies to a
 * capture point.
 */
using UnityEngine;

public class SectorParameters {
	
    public float posX;
    public float posY;
    public bool isRandomized;

    public SectorParameters(float x, float y, bool isRandom)
    {
        posX = x;
        posY = y;
        isRandomized = isRandom;
    }

}
