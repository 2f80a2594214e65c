/*
 * Represents one map sector and holds its ownership, attack and selectability state. It shows
 * selection by raising its Top sprite and tinting it white, and otherwise colours its Top, Bottom
 * and HexTiles children by the owning faction, using colours and symbols from MapMenuUIController.
 * MapPCInputController.Select calls the select and deselect methods. MakeSectorSelectable and
 * MakeSectorNotSelectable change only alpha, which the owner recolour later replaces.
 * GetNearestHumanSector finds the closest Player-owned sector whose collider overlaps a radius-4
 * circle, and ownership changes can be animated with a colour lerp over the hex tiles.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class MapSector : MonoBehaviour {

    /// <summary>
    /// An empty id makes Start deactivate the sector.
    /// </summary>
    public string sectorID;
    public LevelData.MapType mapType;
    public GameController.Faction ownedBy;
    public GameController.Faction attackedBy;
    public GameController.Faction facingFaction;
    /// <summary>
    /// MapPCInputController checks this before selecting this sector or deselecting the previous
    /// one.
    /// </summary>
    public bool isSelectable;
    public bool isUnderEnemyAttack;
    public int turnsBeenUnderEnemyAttack;
    public int amountEnemyWavesIncoming;

    private GameObject sectorTop;
    private GameObject sectorBottom;

    /// <summary>
    /// Local y captured in Awake and restored on deselect.
    /// </summary>
    private float sectorTopDefaultY;
    /// <summary>
    /// Target local y that the Top rises to while selected.
    /// </summary>
    private float sectorTopRiseY;

    private bool riseTop;

    Color32 selectedColor;

    public List<GameObject> nearbyMapSectors;

    public GameObject raceParent;
    GameObject sectorHexTiles;

    private void Awake()
    {
        nearbyMapSectors = new List<GameObject>();

        // Requires children named Top, Bottom and HexTiles, and a grandparent, which becomes
        // raceParent.
        sectorTop = transform.Find("Top").gameObject;
        sectorBottom = transform.Find("Bottom").gameObject;
        sectorTopDefaultY = sectorTop.transform.localPosition.y;
        sectorTopRiseY = 0.36f;
        selectedColor = new Color32(255, 255, 255, 255);
        raceParent = transform.parent.parent.gameObject;
        sectorHexTiles = transform.Find("HexTiles").gameObject;
    }

    void Start () {
        if (string.IsNullOrEmpty(sectorID)) {
            print("No id set for sector (Deactivating)");
            this.gameObject.SetActive(false);
        }
    }
	
	void Update () {
		// Rises 1 local unit per second of scaled time, so from y 0 it reaches 0.36 in about 0.36
		// s. The last step can pass 0.36 by up to one frame's movement. Because it uses scaled
		// time, it does not move while timeScale is 0.
		if (sectorTop.transform.localPosition.y < sectorTopRiseY && riseTop) {
            Vector3 newPos = sectorTop.transform.localPosition;
            newPos.y = sectorTop.transform.localPosition.y;
            newPos.y += Time.deltaTime;
            sectorTop.transform.localPosition = newPos;
        }
    }

    public void MakeThisSectorSelected()
    {
        // Only arms the rise; Update does the movement.
        riseTop = true;

        SetColor(selectedColor);
        MapMenuUIController.instance.selectedSector = this.gameObject;
        // Passes the owner and this sector's position among its siblings to the info panel.
        MapMenuUIController.instance.SetInformationContent(ownedBy, transform.GetSiblingIndex());

        SoundManager.instance.PlaySound(SoundManager.SoundClip.MapSelect);
    }

    public void MakeThisSectorDeselected()
    {
        riseTop = false;
        // Snaps straight back to the stored y instead of animating down.
        Vector3 newPos = sectorTop.transform.localPosition;
        newPos.y = sectorTopDefaultY;
        sectorTop.transform.localPosition = newPos;

        // The owner recolour also replaces the white selection tint.
        SetSectorColorAndSymbolBasedOnOwner();
    }

    public void MakeSectorSelectable() {
        isSelectable = true;

        // Keeps the current tint and changes only alpha, 255 here and 80 in
        // MakeSectorNotSelectable. Top and Bottom both receive the Top's colour.
        Color32 color = (Color32)sectorTop.GetComponent<SpriteRenderer>().color;
        color.a = 255;
        SetColor(color);
    }

    public void MakeSectorNotSelectable() {
        isSelectable = false;

        Color32 color = (Color32)sectorTop.GetComponent<SpriteRenderer>().color;
        color.a = 80;
        SetColor(color);
    }

    /// <summary>
    /// Top and Bottom are always given the same colour.
    /// </summary>
    void SetColor(Color32 color)
    {
        sectorTop.GetComponent<SpriteRenderer>().color = color;
        sectorBottom.GetComponent<SpriteRenderer>().color = color;
    }

    public void SetSectorColorAndSymbolBasedOnOwner()
    {
        // If ownedBy matches no branch, the colour stays at the default zero Color32, so the
        // sprites turn transparent black and the Top keeps its old sprite.
        Color32 sectorColor = new Color32();
        if (ownedBy == GameController.Faction.Schillae) {
            sectorColor = MapMenuUIController.instance.schillaeColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.schillaeSymbol;
        }
        else if (ownedBy == GameController.Faction.Trolgar) {
            sectorColor = MapMenuUIController.instance.trolgarColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.trolgarSymbol;
        }
        else if (ownedBy == GameController.Faction.Celestial) {
            sectorColor = MapMenuUIController.instance.celestialColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.celestialSymbol;
        }
        else if (ownedBy == GameController.Faction.Wanderer) {
            sectorColor = MapMenuUIController.instance.wandererColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.wandererSymbol;
        }
        else if (ownedBy == GameController.Faction.Unknown) {
            sectorColor = MapMenuUIController.instance.unknownColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.unknownSymbol;
        }
        else if (ownedBy == GameController.Faction.Player) {
            sectorColor = MapMenuUIController.instance.humanColor;
            sectorTop.GetComponent<SpriteRenderer>().sprite = MapMenuUIController.instance.humanSymbol;
        }
        SetColor(sectorColor);
        // The first six hex tiles get alpha 130 and the rest get 255; with 10 children, indices
        // 0–5 are translucent and 6–9 opaque. Changing sectorColor here does not affect Top and
        // Bottom, which SetColor already set.
        for (int i = 0; i < sectorHexTiles.transform.childCount; i++) {
            if (i >= 0 && i < 6) {
                sectorColor.a = 130;
            } else {
                sectorColor.a = 255;
            }
            sectorHexTiles.transform.GetChild(i).GetComponent<SpriteRenderer>().color = sectorColor;
        }
    }

    public void SetLerpColorBasedOnOwnerChange(GameController.Faction fromFaction, GameController.Faction toFaction)
    {

        // A faction with no branch leaves its colour at the default zero Color32, which is
        // transparent black.
        Color32 fromSectorColor = new Color32();
        Color32 toSectorColor = new Color32();
        if (fromFaction == GameController.Faction.Schillae) {
            fromSectorColor = MapMenuUIController.instance.schillaeColor;
        } else if (fromFaction == GameController.Faction.Trolgar) {
            fromSectorColor = MapMenuUIController.instance.trolgarColor;
        } else if (fromFaction == GameController.Faction.Celestial) {
            fromSectorColor = MapMenuUIController.instance.celestialColor;
        } else if (fromFaction == GameController.Faction.Wanderer) {
            fromSectorColor = MapMenuUIController.instance.wandererColor;
        } else if (fromFaction == GameController.Faction.Unknown) {
            fromSectorColor = MapMenuUIController.instance.unknownColor;
        } else if (fromFaction == GameController.Faction.Player) {
            fromSectorColor = MapMenuUIController.instance.humanColor;
        }
        if (toFaction == GameController.Faction.Schillae) {
            toSectorColor = MapMenuUIController.instance.schillaeColor;
        } else if (toFaction == GameController.Faction.Trolgar) {
            toSectorColor = MapMenuUIController.instance.trolgarColor;
        } else if (toFaction == GameController.Faction.Celestial) {
            toSectorColor = MapMenuUIController.instance.celestialColor;
        } else if (toFaction == GameController.Faction.Wanderer) {
            toSectorColor = MapMenuUIController.instance.wandererColor;
        } else if (toFaction == GameController.Faction.Unknown) {
            toSectorColor = MapMenuUIController.instance.unknownColor;
        } else if (toFaction == GameController.Faction.Player) {
            toSectorColor = MapMenuUIController.instance.humanColor;
        }
        StartCoroutine(LerpColorForSectorHexTiles(fromSectorColor, toSectorColor));
    }

    public MapSector GetNearestHumanSector()
    {
        // Neighbours are gathered, then sorted by centre distance, so the first Player-owned entry
        // is the closest; the method returns null when none is found.
        GetNearbySectors();
        nearbyMapSectors = SortObjectsByDistance(nearbyMapSectors, this.gameObject);
        for (int i = 0; i < nearbyMapSectors.Count; i++) {
            if (nearbyMapSectors[i].GetComponent<MapSector>().ownedBy == GameController.Faction.Player) {
                return nearbyMapSectors[i].GetComponent<MapSector>();
            }
        }
        return null;
    }

    void GetNearbySectors()
    {
        // Uses a radius of 4 world units around this sector's position. Any sector whose collider
        // overlaps the circle counts, apart from this one.
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, 4);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].GetComponent<MapSector>() != null && hitColliders[i].gameObject != this.gameObject) {
                GameObject mapRaceRowMapSector;
                mapRaceRowMapSector = hitColliders[i].gameObject;
                nearbyMapSectors.Add(mapRaceRowMapSector);
            }
        }
    }

    public List<GameObject> SortObjectsByDistance(List<GameObject> listToSort, GameObject compareToObject)
    {
        // Sorts the given list in place by 2D distance, ignoring z, and returns that same list.
        listToSort.Sort(delegate (GameObject c1, GameObject c2) {
            return Vector2.Distance(compareToObject.transform.position, c1.transform.position).CompareTo(Vector2.Distance(compareToObject.transform.position, c2.transform.position));
        });
        return listToSort;
    }

    public List<GameObject> SortObjectsBySiblingIndex(List<GameObject> listToSort)
    {
        listToSort.Sort(delegate (GameObject c1, GameObject c2) {
            // Orders by ascending sibling index, in place.
            return Mathf.Min(c1.transform.GetSiblingIndex()).CompareTo(Mathf.Min(c2.transform.GetSiblingIndex()));
        });
        return listToSort;
    }

    /// <summary>
    /// Unity calls these while the pointer is over this object's collider and when it leaves.
    /// </summary>
    private void OnMouseOver()
    {
        MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.OnButton);
    }

    private void OnMouseExit()
    {
        MouseCursorHelper.instance.ResetMouseCursor();
    }

    IEnumerator LerpColorForSectorHexTiles(Color32 fromColor, Color32 newColorToSet)
    {
        float progress = 0;
        float duration = 1.2f;
        float smoothness = 0.02f;

        // 0.02 / 1.2 ≈ 0.0167 per step, so about 60 steps of 0.02 s of scaled time take roughly
        // 1.2 s.
        float increment = smoothness / duration;
        Color currentColor = fromColor;
        Color newColor = new Color();

        while (progress < 1) {
            // Each step gives every hex tile the same colour, so the 130/255 alpha split from
            // SetSectorColorAndSymbolBasedOnOwner is replaced during the lerp.
            newColor = Color.Lerp(currentColor, newColorToSet, progress);

            for (int i = 0; i < sectorHexTiles.transform.childCount; i++) {
                sectorHexTiles.transform.GetChild(i).GetComponent<SpriteRenderer>().color = newColor;
            }

            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }

        // After the lerp, every tile's alpha is set to 0.5 and its RGB is kept.
        for (int i = 0; i < sectorHexTiles.transform.childCount; i++) {
            Color setAlphaAfterLerp = sectorHexTiles.transform.GetChild(i).GetComponent<SpriteRenderer>().color;
            setAlphaAfterLerp.a = 0.5f;
            sectorHexTiles.transform.GetChild(i).GetComponent<SpriteRenderer>().color = setAlphaAfterLerp;
        }
        yield return true;
    }
}
