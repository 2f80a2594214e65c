/*
 * Picks random world positions over the map, based on the size of this object's BoxCollider2D.
 */
using UnityEngine;

public class MapSizeBoxBorder : MonoBehaviour {

    public static MapSizeBoxBorder instance;

    public BoxCollider2D mapSizeBoxBorder;

    private void Awake()
    {
        instance = this;
        mapSizeBoxBorder = GetComponent<BoxCollider2D>();
    }

    public Vector3 SetRandomSpawnPositionOverMap()
    {
        Vector3 spawnPosition;
        // Dividing by 2.4 keeps points in the box's central part; a box 60 units wide gives x in
        // ±25 local units, which TransformPoint then converts to world space.
        var x = Random.Range(-mapSizeBoxBorder.size.x / 2.4f, mapSizeBoxBorder.size.x / 2.4f);
        var y = Random.Range(-mapSizeBoxBorder.size.y / 2.4f, mapSizeBoxBorder.size.y / 2.4f);
        spawnPosition = transform.TransformPoint(new Vector3(x, y, 0f));
        return spawnPosition;
    }
}
