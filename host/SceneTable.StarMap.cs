// The campaign scenes: the star map and the score screen.
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The star map's rows: a race card and the race's sectors (Row/Sectors/Sector: the sibling index is the difficulty).
    static readonly GameController.Faction[] starMapRaces = { GameController.Faction.Player, GameController.Faction.Schillae,
        GameController.Faction.Trolgar, GameController.Faction.Celestial, GameController.Faction.Wanderer, GameController.Faction.Unknown };

    /// <summary>
    /// Lays out the campaign map. The menu scene's singletons come first, then the canvas and its
    /// UI controller, then the cameras, then the Map tree of race rows. Each row holds a race card
    /// and a Sectors group of sectors, and the sector's index in that group is its difficulty.
    /// MapController is added last, when the whole tree already exists.
    /// </summary>
    static void BuildStarMap()
    {
        MusicManagerObject();
        Obj("MouseCursorHelper", null, typeof(MouseCursorHelper));
        Obj("GeneralMenuInputController", null, typeof(GeneralMenuInputController));

        GameObject canvas = Canvas("MapCanvas");
        MapMenuUIController menu = UI("MapMenuUIController", canvas.transform).AddComponent<MapMenuUIController>();
        menu.informationCharacter = UI("InformationCharacter", canvas.transform, typeof(Image));
        menu.loadDarkeningPanel = UI("LoadDarkeningPanel", canvas.transform, typeof(Image));
        menu.humanMainPicture = Obj("HumanMainPicture", null, typeof(SpriteRenderer));
        menu.raceInformationWeaponryText = UI("WeaponryText", canvas.transform, typeof(Text), typeof(Localize)).GetComponent<Text>();
        menu.raceInformationShortBioText = UI("ShortBioText", canvas.transform, typeof(Text), typeof(Localize)).GetComponent<Text>();
        menu.raceInformationLongBioText = UI("LongBioText", canvas.transform, typeof(Text), typeof(Localize)).GetComponent<Text>();
        // This runs after the explicit assignments above. Fill skips any field that already holds
        // an object, so those fields keep their named children, and selectedSector is left null.
        Fill(menu, "selectedSector");
        BuildPermanence(canvas.transform);

        GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(MapPCInputController), typeof(MapTouchInputController));
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        // At z -10 the camera sits in front of the map's objects at z 0. The background camera is
        // placed further back, at -20.
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.GetComponent<MapPCInputController>().panSpeed = 0.5f;
        cam.GetComponent<MapTouchInputController>().panSpeed = 0.02f;
        Obj("StarmapBGCamera", null, typeof(Camera), typeof(StarmapBGCamera)).transform.position = new Vector3(0f, 0f, -20f);

        GameObject map = Obj("Map");
        for (int row = 0; row < starMapRaces.Length; row++)
        {
            GameController.Faction race = starMapRaces[row];
            // The rows are 4 units apart from the top: row 0 at y 10, row 1 at 6, and so on down
            // to row 5 at -10.
            float y = 10f - 4f * row;
            GameObject raceRow = Obj(race.ToString(), map.transform);
            GameObject card = Obj("RaceCard", raceRow.transform, typeof(BoxCollider2D));
            card.transform.position = new Vector3(-14f, y, 0f);
            card.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            Obj("Frame", card.transform, typeof(SpriteRenderer));
            MapRaceCard raceCard = card.AddComponent<MapRaceCard>();
            raceCard.faction = race;
            raceCard.weaponry = race + "Weaponry";
            raceCard.shortBio = race + "ShortBio";
            raceCard.longBio = race + "LongBio";

            GameObject sectors = Obj("Sectors", raceRow.transform);
            // Player gets 2 sectors, Unknown gets 1 and every other race gets 3, so the map holds
            // 15 sectors in all.
            int count = race == GameController.Faction.Player ? 2 : race == GameController.Faction.Unknown ? 1 : 3;
            for (int i = 0; i < count; i++)
            {
                // A name like "TrolgarSector2" is the race plus the 1-based index, and it also
                // becomes sectorID.
                GameObject sector = Obj(race + "Sector" + (i + 1), sectors.transform, typeof(BoxCollider2D));
                // The sectors sit 3.5 units apart, starting right of the card: x is -9, -5.5 and
                // -2.
                sector.transform.position = new Vector3(-9f + 3.5f * i, y, 0f);
                sector.GetComponent<BoxCollider2D>().size = new Vector2(2.5f, 2.5f);
                Obj("Top", sector.transform, typeof(SpriteRenderer));
                Obj("Bottom", sector.transform, typeof(SpriteRenderer));
                GameObject tiles = Obj("HexTiles", sector.transform);
                for (int t = 0; t < 7; t++) Obj("HexTile" + t, tiles.transform, typeof(SpriteRenderer));
                MapSector mapSector = sector.AddComponent<MapSector>();
                mapSector.sectorID = sector.name;
                // The map type rotates with row and index. Trolgar (row 2), sector index 1 gives
                // (2 + 1) % 6 = 3.
                mapSector.mapType = (LevelData.MapType)((row + i) % 6);
                mapSector.ownedBy = race;
                mapSector.facingFaction = race;
            }
        }
        // It is added only after every row and sector is in place. On an active object its Awake
        // runs inside AddComponent, so the tree is already built when that happens.
        map.AddComponent<MapController>();
    }

    // The XP unlock window, whose "Holder" the unlockables button opens: the bonuses (a button with its "Icon" and the term
    // shown), the research trees of the battle's research menu that XP unlocks (a tree button holding the tree's abilities)
    // and the shop's units that XP unlocks (the unit drawn), each beside the PermanenceItem that unlocks it; each button
    // calls its handler, as the scene wires it.
    static void BuildPermanence(Transform canvas)
    {
        GameObject window = UI("Permanence", canvas);
        // The window is made inactive before Permanence is added. Its Awake then waits until the
        // window is activated at the end, after every field below is wired.
        window.SetActive(false);
        Permanence permanence = window.AddComponent<Permanence>();
        permanence.selectedUnitArea = MainUI.UnitArea(window.transform, "SelectedUnitArea");
        // Fill gives Slider fields (Selectables) placeholder objects. The loop below relies on
        // them already existing.
        Fill(permanence, "unitPrefab");
        // Each public field that now holds a Slider gets a "SliderNumber" text child.
        foreach (System.Reflection.FieldInfo field in typeof(Permanence).GetFields())
            if (field.GetValue(permanence) is Slider slider) Text("SliderNumber", slider.transform);
        // Fill gives a GameObject field a bare object, so the Text is added here.
        permanence.costText.AddComponent<Text>();
        permanence.infoText.gameObject.AddComponent<Localize>();
        permanence.selectedTurretText.gameObject.AddComponent<Localize>();
        // The statistics' scales, as the battle's unit shop and turret menu hold them.
        permanence.globalUnitHullMax = 5000; permanence.globalUnitShieldMax = 5000; permanence.globalUnitTurretsMax = 8; permanence.globalUnitHangarsMax = 5;
        permanence.globalUnitPointDefenseMax = 12; permanence.globalUnitMarinesMax = 200; permanence.globalVisionRangeMax = 30; permanence.globalSpeedMax = 300;
        permanence.turretGlobalRangeMax = 1500; permanence.turretGlobalHullMax = 100; permanence.turretGlobalShieldMax = 100; permanence.turretGlobalRechargeMax = 10;
        permanence.turretGlobalAccuracyMax = 100; permanence.turretGlobalBurstMax = 10; permanence.turretGlobalSpeedMax = 1500;
        permanence.unlockButton.onClick.AddListener(permanence.OnClickUnlockButton);
        // Each of the four ability objects gets its own Button. The foreach variable is fresh on
        // every pass, so each listener passes its own object.
        foreach (GameObject info in new[] { permanence.researchContentInfoAbility1, permanence.researchContentInfoAbility2,
            permanence.researchContentInfoAbility3, permanence.researchContentInfoAbility4 })
            info.AddComponent<Button>().onClick.AddListener(() => permanence.OnClickResearchObject(info));
        GameObject holder = UI("Holder", window.transform);
        holder.SetActive(false);
        // One slot per bonus, named after the item. The button's LocalizeTermHolder term is the
        // item's name too. These pass 5 to LockedByXP, where trees and units pass 15.
        foreach (GameStats.UnlockableItem item in new[] { GameStats.UnlockableItem.CashBonus1, GameStats.UnlockableItem.UpgradeBonus1,
            GameStats.UnlockableItem.UnitBonus1, GameStats.UnlockableItem.UnitBonus2 })
        {
            GameObject slot = UI(item.ToString(), holder.transform);
            Button bonus = Button("BonusButton", slot.transform);
            bonus.gameObject.AddComponent<LocalizeTermHolder>()._Term = item.ToString();
            UI("Icon", bonus.transform, typeof(Image));
            bonus.onClick.AddListener(() => permanence.OnClickBonusButton(bonus));
            MainUI.LockedByXP(slot.transform, item, 5);
        }
        for (int tree = 7; tree <= 10; tree++)
        {
            // This assumes the four tree items follow ResearchTreeHoming in the enum. Tree 7 maps
            // to ResearchTreeHoming, tree 8 to the next value, and so on.
            GameStats.UnlockableItem item = GameStats.UnlockableItem.ResearchTreeHoming + (tree - 7);
            GameObject slot = UI(item.ToString(), holder.transform);
            // The "ResearchTree" prefix is stripped: ResearchTreeHoming becomes the button
            // "HomingTree".
            Button treeButton = Button(item.ToString().Substring("ResearchTree".Length) + "Tree", slot.transform);
            // The tree number is 1-based against the research list, so tree 7 reads index 6.
            MainUI.ResearchAbilities(treeButton.transform, tree, researches[tree - 1]);
            treeButton.onClick.AddListener(() => permanence.OnClickResearchTree(treeButton.gameObject));
            MainUI.LockedByXP(slot.transform, item, 15);
        }
        // Each key names a prefab under Resources/Objects/Player to draw, and each value is the
        // item that unlocks it.
        foreach (System.Collections.Generic.KeyValuePair<string, GameStats.UnlockableItem> unit in Prefabs.unlocks)
        {
            GameObject area = MainUI.UnitArea(UI(unit.Value.ToString(), holder.transform).transform);
            area.GetComponent<DrawSprites>().objectToDrawFrom = (GameObject)Resources.Load("Objects/Player/" + unit.Key);
            area.AddComponent<Button>().onClick.AddListener(() => permanence.OnClickUnit(area));
            MainUI.LockedByXP(area.transform.parent.parent, unit.Value, 15);
        }
        // Activating the window runs Permanence's Awake, with all its references set.
        window.SetActive(true);
    }

    /// <summary>
    /// The score screen needs only the menu singletons and its UI manager. The manager's Fill has
    /// no exceptions, so every null serialized reference gets a placeholder.
    /// </summary>
    static void BuildScoreScreen()
    {
        MusicManagerObject();
        Obj("GeneralMenuInputController", null, typeof(GeneralMenuInputController));
        GameObject canvas = Canvas("ScoreScreenCanvas");
        Fill(UI("ScoreScreenUIManager", canvas.transform).AddComponent<ScoreScreenUIManager>());
    }
}
