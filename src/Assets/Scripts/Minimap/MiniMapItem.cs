/*
 * Gives each unit a sprite marker drawn on the minimap. Start builds the marker. It picks a sprite
 * from the unit's tag, then from its AI components. It colours the marker by the Revealer's
 * faction relative to the player, except capture points, which start neutral. It then parents the
 * marker under MiniMap's item holder. While the minimap is enabled, Update copies this unit's
 * position and rotation onto the marker each frame and recolours capture points from their
 * CapturePointScript. A Revealer on the same object is required, and the marker is destroyed with
 * the unit.
 */
using UnityEngine;

public class MiniMapItem : MonoBehaviour
{
    GameObject miniMapItem;
    CapturePointScript capturePointScript;

    Revealer revealer;


    void Awake()
    {
        // Start and RefreshMiniMapItemSettings read revealer.faction without a null check, so a
        // missing Revealer throws there.
        revealer = transform.GetComponent<Revealer>();
    }

    void Start()
    {                
        miniMapItem = new GameObject();
        miniMapItem.AddComponent<SpriteRenderer>();

        // Tags are checked before components: battlestation or enemy base, capture point, fighter.
        // Otherwise StationaryAI gives the station sprite, a ShipAI of type Station also gives the
        // station sprite, and everything else gets the ship sprite.
        if (transform.tag == "Battlestation" || transform.tag == "EnemyBase")
        {
            miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.battlestationSprite;
        }
        else if (transform.tag == "CapturePoint")
        {
            miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.capturePointSprite;
        }
        else if (transform.tag == "Fighter")
        {
            miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.fighterSprite;
        }
        else
        {
            if (transform.GetComponent<StationaryAI>() != null)
            {
                miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.stationSprite;
            }
            else if (transform.GetComponent<ShipAI>() != null)
            {
                if (transform.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station)
                {
                    miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.stationSprite;
                }
                else
                {
                    miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.shipSprite;
                }
            }
            else
            {
                miniMapItem.GetComponent<SpriteRenderer>().sprite = MiniMap.instance.shipSprite;
            }
        }

        // Player units use the player colour, units of a faction allied with the player the allied
        // colour, and all others the enemy colour.
        if (revealer.faction == GameController.Faction.Player)
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.playerColor;
        }
        else if (GameController.instance.AlliancesCheck(revealer.faction, GameController.Faction.Player))
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.alliedColor;
        }
        else
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.enemyColor;
        }

        // Capture points override the faction colour with neutral, and their script is cached for
        // the per-frame recolouring in Update.
        if (transform.tag == "CapturePoint")
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.neutralColor;
            capturePointScript = GetComponent<CapturePointScript>();
        }

        miniMapItem.layer = 12;
        // Scaled up tenfold. Because Update sets the world position directly, the holder's own
        // placement does not offset the marker.
        miniMapItem.transform.localScale = new Vector3(10, 10, 1);
        miniMapItem.transform.SetParent(MiniMap.instance.miniMapItemsParent.transform);
    }

    void Update()
    {
        // With the minimap disabled, markers stop following and keep their last position and
        // colour until it is enabled again.
        if (!InGameOptionsScript.instance.minimapEnabled)
        {
            return;
        }

        miniMapItem.transform.position = transform.position;
        miniMapItem.transform.rotation = transform.rotation;

        if (transform.tag == "CapturePoint")
        {
            // A capture point's marker colour tracks assetColor every frame, so ownership changes
            // show without calling RefreshMiniMapItemSettings.
            miniMapItem.GetComponent<SpriteRenderer>().color = capturePointScript.assetColor;
        }
    }

    /// <summary>
    /// Re-applies the faction colour after an ownership or alliance change. For a capture point,
    /// Update replaces this with assetColor on the next enabled frame.
    /// </summary>
    public void RefreshMiniMapItemSettings()
    {
        if (revealer.faction == GameController.Faction.Player)
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.playerColor;
        }
        else if (GameController.instance.AlliancesCheck(revealer.faction, GameController.Faction.Player))
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.alliedColor;
        }
        else
        {
            miniMapItem.GetComponent<SpriteRenderer>().color = CapturePointsController.instance.enemyColor;
        }
    }

    void OnDestroy()
    {
        // The marker is parented under the minimap holder rather than this unit, so it would
        // outlive the unit without this explicit destroy.
        Destroy(miniMapItem);
    }
}
