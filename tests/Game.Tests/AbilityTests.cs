using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Faction = GameController.Faction;
using static Battlefield;

// Abilities, boarding and marines, the teleport hub, in the host's battle scene.
public class AbilityTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. It clears the
    /// player loop, the input state and the list of objects under the pointer. Without it, a held
    /// key or a pointer hit left by an earlier test would reach this one's first frame.
    /// </summary>
    public AbilityTests()
    {
        PlayerLoop.Reset();
        Input.ResetInputAxes();
        EventSystem.objectsUnderPointer.Clear();
    }

    /// <summary>
    /// The press and the release each get their own frame. The game's Update therefore sees the
    /// button go down on one step and come up on the next, as a real click does. The world point
    /// becomes a screen point through Camera.main, so the camera must not move between setting the
    /// point and the step; Skirmish turns edge scrolling off for this reason.
    /// </summary>
    static void Click(KeyCode button, Vector3 world)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Input.PressKey(button);
        PlayerLoop.Step();
        Input.ReleaseKey(button);
        PlayerLoop.Step();
    }

    [Fact]
    public void FiringAnAbilitySpendsItsManaAndItsBlastHitsOnlyTheEnemiesInItsRadius()
    {
        Skirmish();
        Vector3 turret = AbilityTurret.instance.transform.position;
        // The target is the grid point nearest the turret with nothing but the map border within 6
        // units. This keeps the blast from catching units other than the ones placed here.
        Vector3 target = ClearSpot(turret, 6f);
        GameObject enemy = Ship(AIShip(Faction.Schillae, 3), target);
        Ship(Corvette, target + new Vector3(1, 0, 0)); // an ally within the blast's radius
        // This enemy sits 5 units past the target, on the line from the turret. For example, with
        // the turret at (0,0) and the target at (3,4), the direction is (0.6,0.8) and the far
        // enemy lands at (6,8).
        GameObject farEnemy = Ship(AIShip(Faction.Schillae, 3), target + (target - turret).normalized * 5f);
        PlayerLoop.Step();
        ManaBarScript mana = UIVisibilityManager.instance.manaBar.GetComponent<ManaBarScript>();
        AbilitiesController abilities = AbilitiesController.instance;
        AbilityObject nuke = abilities.abilityBarSlots[0].transform.GetChild(0).GetComponent<AbilityObject>();
        Button slot = abilities.abilityBarSlotsButtons[0];

        // with too little mana the slot's button is off; with enough, a click slows the game while the player picks the target,
        // the confirm button fires the turret
        slot.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.False(UIVisibilityManager.instance.chooseAbilityTargetPosition.activeSelf);
        // Enough mana is set by hand, and half a second passes so the slot's button can turn on
        // before the second click.
        mana.currentMana = 25f;
        PlayerLoop.Run(0.5f);
        // Mana is read after the wait, because the bar may have refilled during it; the range
        // check below measures from this value.
        float manaBefore = mana.currentMana;
        slot.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal(PauseScript.instance.slowMotionTimeScale, Time.timeScale);
        Assert.True(UIVisibilityManager.instance.chooseAbilityTargetPosition.activeSelf);
        Click(KeyCode.Mouse0, target);
        Assert.True((AbilityTurret.instance.targetPosition - target).magnitude < 0.01f);
        abilities.OnClickConfirmAbilityFire();
        // The firing time bounds how much mana can come back before the check at the end.
        float fired = Time.time;
        AreaOfEffect blast = null;
        // The loop polls up to twelve half-second runs for a blast that has caught at least one
        // unit. SingleOrDefault throws if two blasts have units at once, so a second blast fails
        // the test here.
        for (int i = 0; i < 12 && blast == null; i++)
        {
            PlayerLoop.Run(0.5f);
            blast = UnityEngine.Object.FindObjectsOfType<AreaOfEffect>().SingleOrDefault(a => a.unitsWithinAOE.Count > 0);
        }
        PlayerLoop.Run(1f);

        Assert.Equal(1f, Time.timeScale);
        // The lower bound is the mana left after paying exactly manaRequired. The upper bound
        // allows one unit of refill per second since firing, plus 0.1. For example, with 25
        // before, a cost of 20 and 3 seconds gone, the mana must lie between 5 and 8.1.
        Assert.InRange(mana.currentMana, manaBefore - nuke.manaRequired, manaBefore - nuke.manaRequired + Time.time - fired + 0.1f);
        Assert.False(abilities.abilityBarSlotsButtons[0].enabled);
        // The blast lists only the near enemy. The allied corvette inside the radius is left out,
        // and so is the far enemy outside it.
        Assert.Equal(new[] { enemy }, blast.unitsWithinAOE);
        // The check uses at most, since other fire may also have hit the enemy.
        Assert.True(Unit(enemy).hullAmount <= Unit(enemy).maxHullAmount - nuke.hullDamage);
        Assert.Equal(Unit(farEnemy).maxHullAmount, Unit(farEnemy).hullAmount);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AnAIBoarderWithMoreMarinesTurnsTheTargetToItsFactionAndLosesToMore()
    {
        Skirmish();
        // Single requires exactly one Schillae tier-3 prefab tagged Boarder; none or two of them
        // would throw.
        GameObject boarderPrefab = AIController.instance.SchillaeTier3.Single(unit => unit.CompareTag("Boarder"));
        Vector3 at = ClearSpot(Vector3.zero);
        // two defence stations (which stay where they are), revealed to the boarders' faction by a station of theirs
        GameObject target = Ship(AIShip(Faction.Trolgar, 0), at);
        GameObject defender = Ship(AIShip(Faction.Trolgar, 0), at + new Vector3(8, 0, 0));
        Ship(AIShip(Faction.Schillae, 0), at + new Vector3(4, 4, 0));
        PlayerLoop.Step();
        // The target gets 2 marines, fewer than any boarder brings, while the defender keeps its
        // own count.
        Unit(target).amountMarines = 2;
        int defenders = Unit(defender).amountMarines;
        PlayerLoop.Run(3f);

        // a boarder goes for the nearest revealed enemy ship and boards it within reach
        GameObject boarder = Ship(boarderPrefab, at + new Vector3(0.2f, 0, 0));
        // Each boarder starts 0.2 units from its victim, within reach of it at once.
        GameObject beaten = Ship(boarderPrefab, at + new Vector3(8.2f, 0, 0));
        PlayerLoop.Step();
        int boarderMarines = Unit(boarder).amountMarines;
        // The boarder's count must beat the target's 2 and stay below the defender's. For example,
        // a defender with 6 allows 3 to 5. If this range is empty, the second half of the test
        // cannot hold.
        Assert.InRange(boarderMarines, 3, defenders - 1);
        PlayerLoop.Run(1f);

        // Unity's overloaded == treats destroyed objects as null, so this checks that both
        // boarders were used up in their boardings.
        Assert.True(boarder == null && beaten == null);
        Assert.Equal(Faction.Schillae, target.GetComponent<ShipAI>().faction);
        Assert.Equal(Faction.Schillae, Unit(target).faction);
        Assert.Equal(Faction.Schillae, target.GetComponent<Revealer>().faction);
        // The survivors of the winning boarding party become the target's marines.
        Assert.InRange(Unit(target).amountMarines, 1, boarderMarines);
        Assert.Equal(Faction.Trolgar, defender.GetComponent<ShipAI>().faction);
        // The defender lost marines in beating the boarder but kept at least one.
        Assert.InRange(Unit(defender).amountMarines, 1, defenders - 1);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // The player's boarding hangar on the battlestation: its toggle in the focus menu asks to confirm, the station's marines go
    // with the boarder, which docks and boards.
    [Fact]
    public void ConfirmingABoardingSendsTheUnitsMarinesWithTheHangarsBoarder()
    {
        Skirmish();
        Transform station = GameObject.Find("Battlestation/ShipSprite").transform;
        // A player boarding hangar goes into the station's Hangar1 slot, so the focus menu shows
        // it as the first hangar item.
        station.GetComponent<BattlestationController>().placeTurret(station.Find("Hangar1").gameObject, (GameObject)Resources.Load("Hangars/PlayerBoardingHangar"));
        GameObject enemy = Ship(Prefabs.warpStations[Faction.Schillae], station.position + new Vector3(6, 0, 0));
        PlayerLoop.Run(2f);
        // The marine count is read after two seconds, once the station has settled; the confirm
        // menu and the boarder must show this number.
        int marines = station.GetComponent<ShipUnit>().amountMarines;
        Unit(enemy).amountMarines = 3;

        FocusController focus = FocusController.instance;
        InputController.instance.selectedEnemyUnit = enemy;
        focus.OnClickFocusEnemyWithHangars();
        GameObject toggle = focus.focusItemsHolder.transform.GetChild(0).gameObject;
        toggle.GetComponent<Toggle>().isOn = true;
        BoardingConfirm confirm = UIVisibilityManager.instance.boardingConfirmMenu.GetComponent<BoardingConfirm>();
        Assert.True(confirm.gameObject.activeSelf);
        // The confirm menu stops time, and confirming restores normal speed.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(marines.ToString(), confirm.ownMarinesText.text);
        Assert.Equal(Unit(enemy).amountMarines.ToString(), confirm.targetMarinesText.text);

        confirm.OnClickConfirmBoarding();
        Assert.False(confirm.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Confirming moves every marine off the station at once, before the boarder has launched.
        Assert.Equal(0, station.GetComponent<ShipUnit>().amountMarines);
        PlayerLoop.Run(2f);

        Hangar boardingHangar = focus.focusHangarsList[0].GetComponent<Hangar>();
        // Assert.Single fails unless the hangar has exactly one fighter, and it returns that
        // fighter.
        GameObject boarder = Assert.Single(boardingHangar.hangarFighters);
        Assert.Equal(marines, Unit(boarder).amountMarines);
        Assert.Equal(enemy, boarder.GetComponent<ShipAI>().focusTarget);

        // it docks with the enemy station, and the battlestation's marines win the boarding battle against its few
        PlayerLoop.Run(8f);
        Assert.Equal(Faction.Player, Unit(enemy).faction);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AMarineCloneTopsUpTheMarinesOfNearbyAlliesOnly()
    {
        Skirmish();
        Vector3 at = ClearSpot(Vector3.zero);
        GameObject ally = Ship(Corvette, at + new Vector3(1.5f, 0, 0));
        GameObject farAlly = Ship(Corvette, at + new Vector3(6, 0, 0));
        GameObject enemy = Ship(AIShip(Faction.Schillae, 3), at + new Vector3(-1.5f, 0, 0));
        PlayerLoop.Step();
        // Every ship starts three marines short of its original count, so a top-up shows as a rise
        // from original minus 3.
        foreach (GameObject ship in new[] { ally, farAlly, enemy }) Unit(ship).amountMarines = Unit(ship).amountMarinesOriginal - 3;

        Ship((GameObject)Resources.Load("Objects/Player/PlayerMarineClone"), at);
        PlayerLoop.Run(0.5f);
        // Within half a second the near ally gets one marine back.
        Assert.Equal(Unit(ally).amountMarinesOriginal - 2, Unit(ally).amountMarines);
        PlayerLoop.Run(10f);

        // After ten more seconds the ally stands one below its original count. The ally 6 units
        // away and the enemy 1.5 units away gain nothing.
        Assert.Equal(Unit(ally).amountMarinesOriginal - 1, Unit(ally).amountMarines);
        Assert.Equal(Unit(farAlly).amountMarinesOriginal - 3, Unit(farAlly).amountMarines);
        Assert.Equal(Unit(enemy).amountMarinesOriginal - 3, Unit(enemy).amountMarines);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // The player's teleport hub charges, then a move order into its radius warps the ship.
    [Fact]
    public void AChargedTeleportHubWarpsAShipOrderedIntoItsRadius()
    {
        Skirmish();
        Vector3 at = ClearSpot(Vector3.zero);
        // The camera is centred on the spot at z -10, so both ends of the move order lie on screen
        // for the clicks.
        Camera.main.transform.position = at - new Vector3(0, 0, 10);
        GameObject hubStation = Ship((GameObject)Resources.Load("Objects/Player/PlayerTeleportHub"), at + new Vector3(5, 3, 0));
        GameObject ship = Ship(Corvette, at + new Vector3(-5, -3, 0));
        TeleportHub hub = hubStation.transform.Find("TeleportHub").GetComponent<TeleportHub>();
        // Charging must end between secondsToCharge - 2 and secondsToCharge + 2. For example, with
        // 30 the hub is still uncharged at 28 and charged by 32.
        PlayerLoop.Run(hub.secondsToCharge - 2f);
        Assert.False(hub.isCharged);
        PlayerLoop.Run(4f);
        Assert.True(hub.isCharged);
        Assert.True(hub.engine.activeSelf);

        // The JumpInScript objects are counted first, because the scene may already hold some; the
        // order must add exactly two.
        int holes = UnityEngine.Object.FindObjectsOfType<JumpInScript>().Length;
        Vector3 target = hubStation.transform.position + new Vector3(1.5f, 0, 0);
        Click(KeyCode.Mouse0, ship.transform.position);
        // The right-click lands 1.5 units right of the hub station, inside the hub's radius. It
        // must spend the charge at once, which the next checks show.
        Click(KeyCode.Mouse1, target);
        Assert.False(hub.isCharged);
        // The timer slider restarted near empty after the teleport.
        Assert.True(hub.timerSlider.value < 0.4f);
        Assert.True(Unit(ship).underConstructionOrTeleporting);
        Assert.Equal(holes + 2, UnityEngine.Object.FindObjectsOfType<JumpInScript>().Length);
        PlayerLoop.Run(6f);

        Assert.False(Unit(ship).underConstructionOrTeleporting);
        // After the warp the ship sits on the clicked point, not on a place beside the hub.
        Assert.True(Vector3.Distance(target, ship.transform.position) < 0.01f);
        Assert.Equal(0, Fixture.Exceptions);
    }
}

// The battle scene and the units these tests place in it (EventTests too).
static class Battlefield
{
    // The battle as a skirmish launch starts it, the camera still.
    public static void Skirmish()
    {
        // The game is booted, then the menu handlers are called directly, as the buttons would
        // call them. Settle after each one lets the resulting scene load finish before the next
        // call.
        Fixture.Boot();
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // With edge scrolling off, a mouse set near the screen edge cannot pan the camera.
        // Otherwise the positions later converted through WorldToScreenPoint could drift.
        InGameOptionsScript.instance.edgeScroll = false;
        PlayerLoop.Run(1f);
    }

    public static GameObject Ship(GameObject prefab, Vector3 at)
    {
        // The prefab is copied at the point with no rotation; its Awake, Start and Update run on
        // later steps.
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
    }

    /// <summary>
    /// Find returns null when the ship has no ShipSprite child, and then this throws
    /// NullReferenceException.
    /// </summary>
    public static ShipUnit Unit(GameObject ship) { return ship.transform.Find("ShipSprite").GetComponent<ShipUnit>(); }

    /// <summary>
    /// The prefab is loaded again on each access.
    /// </summary>
    public static GameObject Corvette { get { return (GameObject)Resources.Load("Objects/Player/PlayerCorvette"); } }

    /// <summary>
    /// This gives the first prefab listed for the faction's tier; tiers index from 0.
    /// </summary>
    public static GameObject AIShip(Faction faction, int tier) { return Prefabs.tiers[faction][tier][0]; }

    // The point of the map nearest the given one with nothing around (the AI's warp stations and the capture points lie at random).
    public static Vector3 ClearSpot(Vector3 near, float clearance = 8f)
    {
        // The grid covers integer points x from -26 to 26 (53 values) and y from -18 to 18 (37
        // values), 1961 in all, sorted by distance to near. The first point is taken whose circle
        // of the clearance radius touches only MapSizeBoxBorder colliders; a circle touching
        // nothing also passes. OrderBy is stable, so equal distances keep the grid order of x,
        // then y. For example, if the origin is clear, ClearSpot(Vector3.zero) returns (0,0,0). If
        // no point qualifies, First throws.
        return Enumerable.Range(-26, 53).SelectMany(x => Enumerable.Range(-18, 37).Select(y => new Vector3(x, y, 0)))
            .OrderBy(p => Vector3.Distance(p, near)).First(p => Physics2D.OverlapCircleAll(p, clearance).All(c => c.GetComponent<MapSizeBoxBorder>() != null));
    }
}
