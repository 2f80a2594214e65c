/*
 * Builds a gridSize.x by gridSize.y block of cube primitives on Start, centred near the origin and
 * stored column by column in a jagged array.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
    public Vector2 gridSize;
    GameObject[][] gridOfGameObjects;

    public float gridScale = 0.4f;
    public float gridBorder = 0.1f;

    void Start()
    {
        gridOfGameObjects = new GameObject[(int)gridSize.x][];
        for (int x = 0; x < gridSize.x; x++)
        {
            gridOfGameObjects[x] = new GameObject[(int)gridSize.y];
            for (int y = 0; y < gridSize.y; y++)
            {
                GameObject projectile = GameObject.CreatePrimitive(PrimitiveType.Cube);
                projectile.transform.localScale = new Vector3(gridScale, gridScale, gridScale);
                // Spacing is gridScale plus gridBorder, so with width 4, scale 0.4 and border 0.1
                // the columns sit at x = -1.0, -0.5, 0 and 0.5, with z at 0.
                projectile.transform.position = new Vector3((x - (gridSize.x / 2)) * (gridScale + gridBorder), (y - (gridSize.y / 2)) * (gridScale + gridBorder));
                gridOfGameObjects[x][y] = projectile;
            }
        }
    }
}
