using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Selection and orders, focus fire, the minimap, pause and speed, with input set on the stand-in's Input.
public class ControlTests
{
    /// <summary>
    /// xUnit runs this before each test. Seeding Random with 10 makes the random parts of the
    /// launch repeat from run to run. The input and pointer-hit state is cleared so nothing carries
    /// over from another test.
    /// </summary>
    public ControlTests()
    {
        PlayerLoop.Reset();
        Random.InitState(10);
        Input.ResetInputAxes();
        EventSystem.objectsUnderPointer.Clear();
    }

    // The battle as a skirmish launch starts it, the camera still.
    static void Skirmish()
    {
        // Unlike Battlefield.Skirmish, this goes through Fixture.StartSkirmish; it only turns edge
        // scrolling off afterwards.
        Fixture.StartSkirmish();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        InGameOptionsScript.instance.edgeScroll = false;
    }

    // A ship of the faction's reinforcements, placed relative to the camera, once its Start has run.
    static GameObject Ship(GameController.Faction faction, float x, float y)
    {
        // This is the first UnitSpawn of the faction in Prefabs.unitSpawns, and First throws if
        // the faction has none. The ship is its first tier-3 unit.
        UnitSpawn spawn = Prefabs.unitSpawns.Select(u => u.GetComponent<UnitSpawn>()).First(u => u.faction == faction);
        // The offsets are added to the camera's x and y with z fixed at 0. For example, (-6, -3)
        // with the camera at (10, 2) places the ship at (4, -1, 0).
        Vector3 at = Camera.main.transform.position;
        GameObject ship = Object.Instantiate(spawn.tier3Units[0], new Vector3(at.x + x, at.y + y, 0), Quaternion.identity);
        // One step lets the new ship run Start before the test clicks it or reads its components.
        PlayerLoop.Step();
        return ship;
    }

    /// <summary>
    /// The key is held for one frame and released on the next, so controllers reading key-down and
    /// key-up each see one edge.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        PlayerLoop.Step();
        Input.ReleaseKey(key);
        PlayerLoop.Step();
    }

    static void Click(KeyCode button, Vector3 world)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Press(button);
    }

    /// <summary>
    /// The UnitSelected child's active state is what the player sees as the selection mark. Find
    /// throws if a unit has no such child.
    /// </summary>
    static bool Shown(GameObject unit) { return unit.transform.Find("UnitSelected").gameObject.activeSelf; }

    /// <summary>
    /// This returns InputController's own list, not a copy, so each read shows the selection at
    /// that moment.
    /// </summary>
    static List<GameObject> Selected { get { return InputController.instance.selectedPlayerUnitsList; } }

    [Fact]
    public void ClickSelectsAPlayerShipAndRightClickMovesItToThePoint()
    {
        Skirmish();
        GameObject ship = Ship(GameController.Faction.Player, -6f, -3f);

        Click(KeyCode.Mouse0, ship.transform.position);

        Assert.Equal(new[] { ship }, Selected);
        Assert.True(Shown(ship));

        Vector3 point = ship.transform.position + new Vector3(3f, 2f, 0f);
        Click(KeyCode.Mouse1, point);

        ShipAI ai = ship.GetComponent<ShipAI>();
        Assert.Equal(ShipAI.ShipAttackBehavior.MoveToVectorTarget, ai.shipAttackBehavior);
        Assert.True(Vector3.Distance(point, ai.vectorTarget) < 0.01f);

        // a click on empty space deselects
        Click(KeyCode.Mouse0, ship.transform.position + new Vector3(4f, -4f, 0f));
        Assert.Empty(Selected);
        Assert.False(Shown(ship));
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void BoxDragSelectsTheShipsInsideWhichMoveInFormationAndJStopsThem()
    {
        Skirmish();
        GameObject first = Ship(GameController.Faction.Player, -6f, -3f);
        GameObject second = Ship(GameController.Faction.Player, -4f, -3f);
        GameObject outside = Ship(GameController.Faction.Player, 6f, -3f);
        // The drag starts 1.5 units up and left of the first ship and ends 1.5 down and right of
        // the second, so the box holds both but not the ship 12 units away.
        Vector3 corner = first.transform.position + new Vector3(-1.5f, 1.5f, 0f);

        // Press, move and release each get a frame, so the controller sees the drag begin, extend
        // and end separately.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(corner));
        Input.PressKey(KeyCode.Mouse0);
        PlayerLoop.Step();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(second.transform.position + new Vector3(1.5f, -1.5f, 0f)));
        PlayerLoop.Step();
        Input.ReleaseKey(KeyCode.Mouse0);
        PlayerLoop.Step();

        // The selection is sorted by x, because the test does not rely on the order in which ships
        // enter the list.
        Assert.Equal(new[] { first, second }, Selected.OrderBy(s => s.transform.position.x));
        Assert.True(Shown(first) && Shown(second) && !Shown(outside));

        // the first goes to the point, the second to a formation place beside it
        Vector3 point = outside.transform.position + new Vector3(0f, 5f, 0f);
        Click(KeyCode.Mouse1, point);
        // The first selected ship is sent to the point itself. The second is placed 1 to 1.5 units
        // from it.
        Vector3 lead = Selected[0].GetComponent<ShipAI>().vectorTarget, wing = Selected[1].GetComponent<ShipAI>().vectorTarget;
        Assert.True(Vector3.Distance(point, lead) < 0.01f);
        Assert.InRange(Vector3.Distance(point, wing), 1f, 1.5f);

        Press(KeyCode.J);

        Assert.Equal(ShipAI.ShipAttackBehavior.Stopped, first.GetComponent<ShipAI>().shipAttackBehavior);
        Assert.Equal(ShipAI.ShipAttackBehavior.Stopped, second.GetComponent<ShipAI>().shipAttackBehavior);

        // moving again, J stops them while D pans the camera
        Click(KeyCode.Mouse1, point);
        Assert.Equal(ShipAI.ShipAttackBehavior.MoveToVectorTarget, first.GetComponent<ShipAI>().shipAttackBehavior);
        // D stays held across the J press and is released after it.
        Input.PressKey(KeyCode.D);
        Press(KeyCode.J);
        Input.ReleaseKey(KeyCode.D);
        Assert.Equal(ShipAI.ShipAttackBehavior.Stopped, first.GetComponent<ShipAI>().shipAttackBehavior);
        Assert.Equal(ShipAI.ShipAttackBehavior.Stopped, second.GetComponent<ShipAI>().shipAttackBehavior);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void ShiftOneSavesTheSelectionAsAGroupAndOneRestoresIt()
    {
        Skirmish();
        GameObject ship = Ship(GameController.Faction.Player, -6f, -3f);
        Click(KeyCode.Mouse0, ship.transform.position);

        // Shift is held while 1 is pressed and released after, so the press saves the group
        // instead of recalling it.
        Input.PressKey(KeyCode.LeftShift);
        Press(KeyCode.Alpha1);
        Input.ReleaseKey(KeyCode.LeftShift);
        Click(KeyCode.Mouse0, ship.transform.position + new Vector3(4f, -4f, 0f));
        Assert.Empty(Selected);

        // A plain 1 with nothing selected brings the saved ship back.
        Press(KeyCode.Alpha1);

        Assert.Equal(new[] { ship }, Selected);
        Assert.True(Shown(ship));

        // an empty group selects nothing
        Press(KeyCode.Alpha2);
        Assert.Empty(Selected);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void OnATouchScreenATapSelectsAndADoubleTapMoves()
    {
        try
        {
            // The platform and device type are set in the menu callback, before the launch, so the
            // battle starts with touch input and PCInputController off. The finally block puts
            // back desktop values so later tests run with mouse and keys.
            Fixture.StartSkirmish(menu => { Application.platform = RuntimePlatform.Android; SystemInfo.deviceType = DeviceType.Handheld; });
            Assert.False(PCInputController.instance.enabled);
            GameObject ship = Ship(GameController.Faction.Player, -3f, -2f);

            Tap(ship.transform.position, 1);

            Assert.Equal(new[] { ship }, Selected);
            Assert.True(Shown(ship));

            Vector3 point = ship.transform.position + new Vector3(2f, 1f, 0f);
            Tap(point, 1);
            // A single tap on empty space followed by a double tap there orders the move, and the
            // selection empties afterwards.
            Tap(point, 2);

            ShipAI ai = ship.GetComponent<ShipAI>();
            Assert.Equal(ShipAI.ShipAttackBehavior.MoveToVectorTarget, ai.shipAttackBehavior);
            Assert.True(Vector3.Distance(point, ai.vectorTarget) < 0.01f);
            Assert.Empty(Selected);
            Assert.Equal(0, Fixture.Exceptions);
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            SystemInfo.deviceType = DeviceType.Desktop;
        }
    }

    static void Tap(Vector3 world, int tapCount)
    {
        Vector2 at = Camera.main.WorldToScreenPoint(world);
        // The touch begins on one frame and ends on the next with the same tap count; the count
        // tells a single tap from a double one.
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began, tapCount = tapCount });
        PlayerLoop.Step();
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Ended, tapCount = tapCount });
        PlayerLoop.Step();
    }

    [Fact]
    public void SpacePausesAndF2DoublesTheSpeed()
    {
        Skirmish();

        Press(KeyCode.Space);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(UIVisibilityManager.instance.gamePausedText.activeSelf);

        // F2 pressed while paused sets twice the speed and unpauses.
        Press(KeyCode.F2);
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(PauseScript.GameSpeed.twoX, PauseScript.instance.gameSpeed);
        Assert.True(UIVisibilityManager.instance.gameSpeedButton.GetComponent<GameSpeedButton>().twoXSpeedIcon.activeSelf);

        // Space again: paused, and Space once more returns to twice the speed
        Press(KeyCode.Space);
        // The second Space resumes at the chosen 2x, not at normal speed.
        Press(KeyCode.Space);
        Assert.Equal(2f, Time.timeScale);
        Assert.False(UIVisibilityManager.instance.gamePausedText.activeSelf);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void MenusPauseOnceAndReturnToTheSpeedBeforeThem()
    {
        Skirmish();
        // F3 selects four times the speed, which the menus must bring back.
        Press(KeyCode.F3);
        UIVisibilityManager ui = UIVisibilityManager.instance;

        // the options menu, then the help boxes over it: one pause, and the speed comes back
        ui.OnClickShowOptionsButton();
        ui.OnClickToolTipBoxesButton();
        Assert.Equal(0f, Time.timeScale);
        ui.OnClickToolTipBoxesButton();
        Assert.Equal(4f, Time.timeScale);
        Assert.Equal(PauseScript.GameSpeed.fourX, PauseScript.instance.gameSpeed);

        // the speed button steps 4x -> 1x -> 2x; slow motion for an ability's target keeps a pause
        GameSpeedButton speed = ui.gameSpeedButton.GetComponent<GameSpeedButton>();
        // Two presses step the speed from 4x to 1x and then to 2x.
        speed.OnClickToggleSpeed();
        speed.OnClickToggleSpeed();
        Assert.Equal(2f, Time.timeScale);
        PauseScript.instance.SlowMotion(true);
        Assert.True(Time.timeScale < 1f);
        PauseScript.instance.SlowMotion(false);
        Assert.Equal(2f, Time.timeScale);
        // After a guaranteed pause, turning slow motion on does not lift the pause, so time stays
        // at 0.
        PauseScript.instance.GuaranteedPause();
        PauseScript.instance.SlowMotion(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void FocusFireSetsTheTurretsTargetAndCeaseFireBlocksIt()
    {
        Skirmish();
        GameObject battlestation = GameUnitsScanner.instance.battlestation;
        // The camera is moved onto the battlestation at z -10, and the bounds are recalculated for
        // the new position.
        Camera.main.transform.position = battlestation.transform.position + new Vector3(0f, 0f, -10f);
        InputController.instance.CalculateCameraBoundSettings();
        Turret turret = battlestation.transform.Find("ShipSprite/TurretSlot1").GetComponentInChildren<Turret>();
        // The offset is the station's position relative to the camera, (0,0,10) here. Ship adds it
        // to the camera, so the enemy lands 4 units left of the station.
        Vector3 offset = battlestation.transform.position - Camera.main.transform.position;
        GameObject enemy = Ship(GameController.Faction.Schillae, offset.x - 4f, offset.y);
        // Three seconds let the player's units reveal the enemy; an unrevealed enemy could not be
        // selected as a target.
        PlayerLoop.Run(3f);
        Assert.True(enemy.GetComponent<Revealer>().isRevealedByPlayer);

        Click(KeyCode.Mouse0, battlestation.transform.position);
        // With the battlestation selected, clicking the enemy makes it the selected enemy unit and
        // opens the unit's focus buttons.
        Click(KeyCode.Mouse0, enemy.transform.position);
        Assert.Equal(enemy, InputController.instance.selectedEnemyUnit);
        Assert.True(FocusController.instance.unitButtonCanvas.activeSelf);
        // Instantiate appends "(Clone)" to the copy's name; the focus panel shows the name without
        // it.
        Assert.Equal(enemy.name.Replace("(Clone)", ""), FocusController.instance.unitName.text);

        Toggle projectileFocus = FocusController.instance.unitButtonCanvas.transform.Find("EnemyUnitFocus/FocusButtons/ProjectileFocus").GetComponent<Toggle>();
        projectileFocus.OnPointerClick(new PointerEventData(EventSystem.current));

        // Projectile focus points the station's turret at the enemy and overrides the turret's own
        // scan.
        Assert.Equal(enemy, turret.targetShip);
        Assert.True(turret.overrideTurretScan);

        FocusController.instance.OnClickCeaseFireButton();
        PlayerLoop.Run(2f);

        Assert.False(projectileFocus.isOn);
        Assert.False(turret.overrideTurretScan);
        Assert.NotEqual(enemy, turret.targetShip);
        // While cease fire is on, focusing again does not override the turret. The panel offers to
        // turn cease fire off instead.
        projectileFocus.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.False(turret.overrideTurretScan);
        Assert.True(FocusController.instance.turnOffCeaseFireTextObject.activeSelf);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void MiniMapMarkersFollowTheirUnitsInFactionColoursAndAClickMovesTheCamera()
    {
        Skirmish();
        GameObject ship = Ship(GameController.Faction.Player, -6f, -3f);
        GameObject enemy = Ship(GameController.Faction.Schillae, 6f, -3f);
        PlayerLoop.Step();
        Transform markers = MiniMap.instance.miniMapItemsParent.transform;
        // Marker finds the one minimap marker at exactly the unit's position. Single throws if no
        // marker sits there, or if two do.
        SpriteRenderer Marker(GameObject unit) => markers.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>())
            .Single(r => r.transform.position == unit.transform.position);

        Assert.Equal(CapturePointsController.instance.playerColor, Marker(ship).color);
        Assert.Equal(CapturePointsController.instance.enemyColor, Marker(enemy).color);
        SpriteRenderer marker = Marker(ship);
        // After the ship moves 3 units up, the marker must follow it within a single step.
        ship.transform.position += new Vector3(0f, 3f, 0f);
        PlayerLoop.Step();
        Assert.Equal(ship.transform.position, marker.transform.position);

        // switched off in the options, the minimap hides and its markers stay
        InGameOptionsScript.instance.OnClickMiniMapOnOffButton();
        ship.transform.position += new Vector3(0f, 1f, 0f);
        PlayerLoop.Step();
        Assert.False(MiniMap.instance.miniMapHolder.activeSelf);
        // Switched off, the minimap no longer moves its markers, so the marker stays where it was.
        Assert.NotEqual(ship.transform.position, marker.transform.position);
        InGameOptionsScript.instance.OnClickMiniMapOnOffButton();

        // a click right of the minimap's centre, half way to its edge
        RectTransform image = MiniMap.instance.miniMapHolder.transform.Find("MiniMapImage").GetComponent<RectTransform>();
        // A quarter of the image's width from its local origin is half way from the centre to the
        // right edge. TransformPoint turns that local offset into the world position the click
        // handler receives.
        PointerEventData click = new PointerEventData(EventSystem.current) { position = image.TransformPoint(new Vector3(image.rect.width / 4f, 0f, 0f)) };
        image.GetComponent<MiniMapPosition>().OnPointerDown(click);

        // Only x and y are compared, since the camera keeps its own z. The click half way to the
        // right sets the camera to mapX / 5 with y at 0.
        Assert.Equal(new Vector2(InputController.instance.mapX / 5f, 0f), (Vector2)Camera.main.transform.position);
        Assert.Equal(0, Fixture.Exceptions);
    }
}
