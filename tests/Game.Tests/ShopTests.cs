/*
 * Drives the shop and engineering menus through their click handlers in a booted skirmish and
 * checks cash, queues and placed objects. Battle gives a skirmish with its menus closed, and the
 * static properties re-read the current singletons on each access so they follow the running
 * scene. Buying goes through UnitInformation into the battlestation's or a capture point's
 * BuildTurretScript queue, which builds units over frames. Slot purchases, sales, refits and
 * design saves go through UIVisibilityManager, which charges or refunds Player cash. Cash is
 * always set after a menu opens and before a purchase, so the expected amounts follow only from
 * the starting value and the item costs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BuildPhase = BuildTurretScript.BuildPhase;

// The unit shop and construction, the battlestation's slots, refits and designs, global turret upgrades.
public class ShopTests
{
    // A skirmish after the crew screen's start (which sets the ship, hangar and station capacity), its menus closed.
    static UIVisibilityManager Battle()
    {
        // Booted without a data directory argument, unlike the save tests.
        Fixture.Boot();
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
        CrewSelection.instance.OnClickStartButton();
        UIVisibilityManager.instance.OnClickExitBuildMenuButton();
        return UIVisibilityManager.instance;
    }

    static PlayerStatistics Player { get { return GameController.instance.localPlayerData; } }

    static GameObject Station { get { return GameUnitsScanner.instance.battlestation; } }

    /// <summary>
    /// The battlestation's queue lives on its BuildTurret child, not on the station root.
    /// </summary>
    static BuildTurretScript StationBuildTurret { get { return Station.transform.Find("BuildTurret").GetComponent<BuildTurretScript>(); } }

    /// <summary>
    /// Resolves a slash-separated child path under parent, for example
    /// "HangarItems/PlayerFighterHangar/TurretBuyButton".
    /// </summary>
    static Button ButtonAt(GameObject parent, string path) { return parent.transform.Find(path).GetComponent<Button>(); }

    // The reinforcement menu, opened on its first unit (the host's corvette, cost 300), with this much cash.
    static UnitInformation OpenShop(int cash)
    {
        UIVisibilityManager.instance.OnClickReinforcementButton();
        Player.currentCash = cash;
        return UnitInformation.instance;
    }

    // A player's ship as a reinforcement brings it, awake.
    static GameObject PlayerShip()
    {
        // One frame runs the new ship's Start so its slots and cost exist before the test reads
        // them.
        GameObject ship = Object.Instantiate((GameObject)Resources.Load("Objects/Player/PlayerCorvette"), Station.transform.position + new Vector3(4, 2, 0), Quaternion.identity);
        PlayerLoop.Step();
        return ship;
    }

    [Fact]
    public void BuyingAUnitChargesItsCostAndQueuesItAtTheBattlestation()
    {
        Battle();
        UnitInformation shop = OpenShop(1000);
        // The shop's first unit costs 300, so 1000 falls to 700.
        shop.OnClickBuyUnit(null);

        Assert.Equal(700, Player.currentCash);
        Assert.Equal(new[] { shop.unitPrefab }, StationBuildTurret.unitsToBuildList);
        // The menu's queue display gets one entry to match the turret's list.
        Assert.Equal(1, shop.buildQueueContentParent.transform.childCount);
    }

    [Fact]
    public void TheBuildTurretBuildsTheBoughtUnitThroughItsPhasesUntilItIsAvailable()
    {
        UIVisibilityManager ui = Battle();
        OpenShop(1000).OnClickBuyUnit(null);
        ui.OnClickExitBuildMenuButton();
        BuildTurretScript build = StationBuildTurret;
        // The list starts with the phase before any frame runs and records only changes, capped at
        // 40*30 = 1200 frames or the return to Idle.
        List<BuildPhase> phases = new List<BuildPhase> { build.buildPhase };
        for (int frame = 0; frame < 40 * 30 && build.buildPhase != BuildPhase.Idle; frame++)
        {
            PlayerLoop.Step();
            if (phases.Last() != build.buildPhase) phases.Add(build.buildPhase);
        }

        // Distinct drops repeated phases, and the expected array fixes their order.
        Assert.Equal(new[] { BuildPhase.InstantiateUnit, BuildPhase.DrawBuildPos, BuildPhase.Building, BuildPhase.Completed, BuildPhase.Idle }, phases.Distinct());
        // unitUnderConstruction still points at the finished unit once the turret is Idle.
        GameObject unit = build.unitUnderConstruction;
        Assert.Equal(ShipAI.ShipState.Available, unit.GetComponent<ShipAI>().shipState);
        Assert.False(unit.transform.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting);
        Assert.Empty(build.unitsToBuildList);
        Assert.Contains(unit, GameUnitsScanner.instance.playerShipsList);
    }

    [Fact]
    public void RemovingAQueuedUnitRefundsItsCost()
    {
        Battle();
        UnitInformation shop = OpenShop(1000);
        shop.OnClickBuyUnit(null);
        shop.OnClickBuyUnit(null);
        // Two buys at 300 each take 1000 to 400. One frame passes before the queue entries are
        // clicked.
        PlayerLoop.Step();
        Assert.Equal(400, Player.currentCash);

        // Selecting the entry at index 1 and removing it refunds 300, so cash goes from 400 to 700
        // and one unit stays queued.
        shop.buildQueueContentParent.transform.GetChild(1).GetComponent<BuildQueueItem>().OnClickItemButton();
        shop.OnClickRemoveItemFromBuildQueue();

        Assert.Equal(700, Player.currentCash);
        Assert.Single(StationBuildTurret.unitsToBuildList);
    }

    [Fact]
    public void BuyingIsRefusedWithoutTheCashOrTheShipCapacity()
    {
        Battle();
        // 299 is one below the cost of 300, so the buy is refused and nothing is charged.
        UnitInformation shop = OpenShop(299);
        shop.OnClickBuyUnit(null);
        Assert.Equal(299, Player.currentCash);

        Player.currentCash = 1000;
        // With enough cash but a ship capacity of 0, the refusal shows maxReachedText and leaves
        // the queue empty.
        Player.maxShips = 0;
        shop.OnClickBuyUnit(null);
        Assert.Equal(1000, Player.currentCash);
        Assert.True(shop.maxReachedText.gameObject.activeSelf);
        Assert.Empty(StationBuildTurret.unitsToBuildList);
    }

    [Fact]
    public void AStationBoughtAtACapturePointIsBuiltOnItsBuildPositionAndStaysThere()
    {
        UIVisibilityManager ui = Battle();
        GameObject point = CapturePointsController.instance.capturePoints[0];
        // The point must be the player's before its build canvas is used, and the canvas is
        // pointed at it directly.
        point.GetComponent<CapturePointScript>().ownedByFaction = GameController.Faction.Player;
        CapturePointCanvasScript canvas = InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>();
        canvas.capturePoint = point;
        canvas.OnClickBuildSlot(canvas.capturePointBuildCanvas.transform.Find("BuildSlotTopLeft").gameObject);
        Player.currentCash = 1000;
        UnitInformation.instance.OnClickBuyUnit(null);
        // The charge is checked against the shop's unitCost for the station selected through the
        // build slot.
        Assert.Equal(1000 - UnitInformation.instance.unitCost, Player.currentCash);
        ui.OnClickExitBuildMenuButton();
        PlayerLoop.Run(30f);

        // The built station is parented under the TopLeft build position, which matches the slot
        // clicked. Its own BuildTurret queue is empty once it is done.
        GameObject station = point.transform.Find("BuildPositions/TopLeft").GetChild(0).gameObject;
        Assert.Equal(ShipAI.UnitType.Station, station.GetComponent<ShipAI>().unitType);
        Assert.Equal(ShipAI.ShipState.Stationary, station.GetComponent<ShipAI>().shipState);
        Assert.Empty(point.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().unitsToBuildList);
    }

    [Fact]
    public void ATurretBoughtIntoAnEmptyBattlestationSlotIsChargedAndPlacedAndSellsForCostOverTheSellFactor()
    {
        UIVisibilityManager ui = Battle();
        // ButtonSlot2 in the menu corresponds to TurretSlot2 on the station sprite.
        Transform slot = Station.transform.Find("ShipSprite/TurretSlot2");
        ui.OnClickUnitEngineeringButton(Station);
        ui.OnClickTurretSlot(ButtonAt(ui.battlestationBuildMenu, "ButtonSlot2"));
        GameObject item = ui.buildSubMenu1.transform.Find("TurretItems/ProjectileTurret").gameObject;
        // The price is read from the turret prefab behind the submenu item, not from a fixed
        // value.
        int cost = item.GetComponent<SubMenuItem>().turret.GetComponent<Turret>().cost;
        Player.currentCash = 1000;
        ui.OnClicked(ButtonAt(item, "TurretBuyButton"));

        Assert.Equal(1000 - cost, Player.currentCash);
        Turret placed = slot.GetChild(0).GetComponent<Turret>();
        Assert.Equal(GameController.Faction.Player, placed.faction);
        Assert.True(placed.isBuiltByPlayer);
        // The slot button gains one child that stands for the placed turret, and selling removes
        // it again.
        Assert.Equal(1, ui.battlestationBuildMenu.transform.Find("ButtonSlot2").childCount);

        ui.OnClickTurretSlot(ButtonAt(ui.battlestationBuildMenu, "ButtonSlot2"));
        ui.OnClickSellButton();
        // Selling refunds the cost divided by setItemCashSellFactor on top of the cash left after
        // the purchase.
        Assert.Equal(1000 - cost + cost / GameController.instance.setItemCashSellFactor, Player.currentCash);
        Assert.Equal(0, slot.childCount);
        Assert.Equal(0, ui.battlestationBuildMenu.transform.Find("ButtonSlot2").childCount);
    }

    [Fact]
    public void HangarAndPointDefenceSlotsTakeTheirItemsAndHangarsStopAtTheCrewsCapacity()
    {
        UIVisibilityManager ui = Battle();
        ui.OnClickUnitEngineeringButton(Station);
        Player.currentCash = 5000;
        ui.OnClickTurretSlot(ButtonAt(ui.battlestationBuildMenu, "HangarSlot1"));
        ui.OnClicked(ButtonAt(ui.buildSubMenu1, "HangarItems/PlayerFighterHangar/TurretBuyButton"));
        GameObject hangar = Station.transform.Find("ShipSprite/Hangar1").GetChild(0).gameObject;
        // The bought hangar is registered with FocusController.
        Assert.Equal(new[] { hangar }, FocusController.instance.focusHangarsList);

        ui.OnClickSecondarySlotsButton(ui.mainSlotsButton);
        // The point defence slots sit in the second menu page, so the menu switches pages before
        // PDButtonSlot3 can be clicked.
        ui.OnClickPDTurretSlot(ButtonAt(ui.battlestationBuildMenu2, "PDButtonSlot3"));
        ui.OnClicked(ButtonAt(ui.buildSubMenu1, "PDTurretItems/PDTurret/TurretBuyButton"));
        Assert.True(Station.transform.Find("ShipSprite/PointDefense3").GetChild(0).CompareTag("PointDefenseTurret"));

        // With one hangar already on the station, a capacity of 1 refuses the second: cash stays
        // unchanged, Hangar2 stays empty and the capacity message shows.
        Player.maxHangars = 1;
        int cash = Player.currentCash;
        ui.OnClickMainSlotsButton(ui.mainSlotsButton);
        ui.OnClickTurretSlot(ButtonAt(ui.battlestationBuildMenu, "HangarSlot2"));
        ui.OnClicked(ButtonAt(ui.buildSubMenu1, "HangarItems/PlayerFighterHangar/TurretBuyButton"));
        Assert.Equal(cash, Player.currentCash);
        Assert.Equal(0, Station.transform.Find("ShipSprite/Hangar2").childCount);
        Assert.True(ui.maxHangarCapacityReachedText.gameObject.activeSelf);
    }

    [Fact]
    public void RefittingAUnitChangesItsValueAndItsSavedDesignJoinsTheReinforcementList()
    {
        UIVisibilityManager ui = Battle();
        GameObject ship = PlayerShip();
        // The engineering panel's value text starts at the ship's originalCost.
        int shipCost = ship.transform.Find("ShipSprite").GetComponent<ShipUnit>().originalCost;
        ui.OnClickUnitEngineeringButton(ship);
        Text value = ui.unitValueInformation.transform.Find("UnitValueNumber").GetComponent<Text>();
        Assert.Equal(shipCost.ToString(), value.text);

        ui.OnClickUnitTurretSlot(ButtonAt(ui.unitBuildMenu, "ButtonSlot1"));
        Player.currentCash = 1000;
        ui.OnClicked(ButtonAt(ui.buildSubMenu1, "TurretItems/ProjectileTurret/TurretBuyButton"));
        // ButtonSlot1 corresponds to turretSlots[0], so the turret's cost is read from there and
        // added to the displayed value.
        int turretCost = ship.GetComponent<ShipAI>().turretSlots[0].transform.GetChild(0).GetComponent<Turret>().cost;
        Assert.Equal((shipCost + turretCost).ToString(), value.text);

        ui.OnClickSaveUnitDesign();
        // Two frames pass before the design list is read.
        PlayerLoop.Step();
        PlayerLoop.Step();
        Transform designs = ui.reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcemenDesignUnitList.transform;
        Assert.Equal(1, designs.childCount);
        // The list entry draws from a design object whose ShipUnit cost includes the fitted
        // turret, and whose slot 0 still holds it.
        GameObject design = designs.GetChild(0).Find("UnitSprite/UnitArea").GetComponent<DrawSprites>().objectToDrawFrom;
        Assert.Equal(shipCost + turretCost, design.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost);
        Assert.Equal(1, design.GetComponent<ShipAI>().turretSlots[0].transform.childCount);
    }

    [Fact]
    public void AReopenedUnitShowsItsItemsOnTheSlotButtonsAndSellsThem()
    {
        UIVisibilityManager ui = Battle();
        GameObject ship = PlayerShip();
        ShipAI shipAI = ship.GetComponent<ShipAI>();
        // Placing the turret in slot index 1 without the menu shows that reopening the engineering
        // view rebuilds the buttons from the ship itself.
        ui.placeItem(shipAI.turretSlots[1].transform, (GameObject)Resources.Load("Turrets/ProjectileTurret"));
        ui.OnClickUnitEngineeringButton(ship);

        // ButtonSlot2 is active, ButtonSlot3 is not, and only ButtonSlot2 carries an item child.
        Assert.True(ui.unitBuildMenu.transform.Find("ButtonSlot2").gameObject.activeSelf);
        Assert.False(ui.unitBuildMenu.transform.Find("ButtonSlot3").gameObject.activeSelf);
        Assert.Equal(0, ui.unitBuildMenu.transform.Find("ButtonSlot1").childCount);
        Assert.Equal(1, ui.unitBuildMenu.transform.Find("ButtonSlot2").childCount);

        int cash = Player.currentCash;
        int cost = shipAI.turretSlots[1].transform.GetChild(0).GetComponent<Turret>().cost;
        ui.OnClickUnitTurretSlot(ButtonAt(ui.unitBuildMenu, "ButtonSlot2"));
        ui.OnClickSellButton();
        Assert.Equal(0, shipAI.turretSlots[1].transform.childCount);
        Assert.Equal(cash + cost / GameController.instance.setItemCashSellFactor, Player.currentCash);
        Assert.Equal(0, ui.unitBuildMenu.transform.Find("ButtonSlot2").childCount);
    }

    [Fact]
    public void ARangeUpgradeSpendsUpgradePointsAndRaisesTheRangeOfTheTypeAndOfThePlayersTurretsOfIt()
    {
        UIVisibilityManager ui = Battle();
        Turret stationTurret = Station.transform.Find("ShipSprite/TurretSlot1").GetChild(0).GetComponent<Turret>();
        Transform pdSlot = Station.transform.Find("ShipSprite/PointDefense1");
        // A point defence turret is placed so that a turret of another type can be checked as
        // unchanged by the upgrade.
        Station.transform.Find("ShipSprite").GetComponent<BattlestationController>().placeTurret(pdSlot.gameObject, (GameObject)Resources.Load("Turrets/PDTurret"));
        float pdRange = pdSlot.GetChild(0).GetComponent<Turret>().range;
        GameObject item = ui.buildSubMenu1.transform.Find("TurretItems/ProjectileTurret").gameObject;
        Turret type = item.GetComponent<SubMenuItem>().turret.GetComponent<Turret>();
        int points = Player.currentUpgradePoints; // the battle's starting upgrade points

        ui.OnClickUpgradeMenuButton();
        // Picking the item, then the range slot, then the upgrade button is the order the upgrade
        // menu is clicked in.
        ui.OnClickedSubItemSlot(ButtonAt(item, "ItemButton"));
        ui.OnClickedUpgradeSlot(ui.rangeUpgrSlot.GetComponent<Button>());
        ui.OnClickedUpgradeButton(ui.upgradeButton.GetComponent<Button>());

        // Single requires exactly one player setting for the turret type.
        GlobalTurretSettings setting = GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList.Single(s => s.turretEnumName == type.turretEnumName);
        Assert.Equal(points - type.rangeUpgrCost, Player.currentUpgradePoints);
        Assert.Equal(type.range + type.rangeUpgrIncr, setting.range);
        Assert.Equal(1, setting.timesRangeUpgraded);
        // The existing station turret takes the upgraded range, while the point defence turret
        // keeps its range.
        Assert.Equal(setting.range, stationTurret.range);
        Assert.Equal(pdRange, pdSlot.GetChild(0).GetComponent<Turret>().range);
    }
}
