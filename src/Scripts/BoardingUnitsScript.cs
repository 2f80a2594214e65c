/*
 * Runs marine boarding fights between two ships and applies the result. In a shown fight,
 * SetUpBoardingScreen draws the boarded ship and one soldier icon per marine, sets both sides'
 * bonuses and starts the DoBattleAllUnits coroutine, which removes one icon per timed round.
 * BoardBattleAIvsAI settles a fight instantly with the same dice formula and no drawing. Both
 * paths cache the boarder's faction and engine colour first. If the defenders run out,
 * ChangeAllegianceOfUnit either explodes the ship or hands it to that faction. DestroyAndProceed
 * then removes the boarding unit, closes the menu and unpauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardingUnitsScript : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Awake, through which other scripts start boarding fights.
    /// </summary>
    public static BoardingUnitsScript instance;

    public GameObject menuScreen;
    public GameObject boardingUnitArea;
    public Button startBattleButton;
    public Sprite soldierSprite;
    public Sprite soldierDeathSprite;
    public GameObject playerUnitArea;
    public GameObject enemyUnitArea;

    public Image enemyCharacter;
    public Sprite schillaeCharacter;
    public Sprite trolgarCharacter;
    public Sprite celestialCharacter;
    public Sprite wandererCharacter;
    public Sprite unknownCharacter;
    public Sprite guardianCharacter;

    /// <summary>
    /// Total real seconds spread over the rounds of a shown fight; DoBattleAllUnits divides it by
    /// the starting number of soldiers.
    /// </summary>
    public float battleLength;
    private float unitAreaWidth;
    private float unitAreaHeight;
    /// <summary>
    /// Horizontal gap between soldier icons. DrawSoldiers lowers it to fit more icons, and the
    /// lowered value stays in the field for later calls.
    /// </summary>
    private float rowUnitSpacing;
    private int row;
    private int amountPerRow;
    private int amountRows;
    private float usedWidth;
    public int playerAmountSoldiers;
    /// <summary>
    /// Bonuses are fractions: 0.2 is shown as "20%" and adds 0.2 to the multiplier of a random
    /// roll.
    /// </summary>
    public float playerAttackBonus;
    public float playerDefenseBonus;
    public int enemyAmountSoldiers;
    public float enemyAttackBonus;
    public float enemyDefenseBonus;
    /// <summary>
    /// Base values that SetPlayerSettings adds research bonuses to.
    /// </summary>
    public float playerStartAttackBonus; //config
    public float playerStartDefenseBonus; //config
    public float schillaeAttackBonus;
    public float schillaeDefenseBonus;
    public float trolgarAttackBonus;
    public float trolgarDefenseBonus;
    public float celestialAttackBonus;
    public float celestialDefenseBonus;
    public float wandererAttackBonus;
    public float wandererDefenseBonus;
    public float unknownAttackBonus;
    public float unknownDefenseBonus;
    public float guardianAttackBonus;
    public float guardianDefenseBonus;

    public Text enemyAttackBonusText;
    public Text enemyDefenseBonusText;
    public Text playerAttackBonusText;
    public Text playerDefenseBonusText;
    private List<Image> playerUnitImages = new List<Image>();
    private List<Image> enemyUnitImages = new List<Image>();
    private GameObject unitBeingBoarded;
    private GameObject unitDoingTheBoarding;
    private GameController.Faction enemyFaction;
    /// <summary>
    /// True from SetUpBoardingScreen until DoBattleAllUnits finishes.
    /// </summary>
    public bool uiBattleInProgress;
    /// <summary>
    /// Cached by SaveUnitDoingTheBoardingValues, so a captured ship can still take the boarder's
    /// faction and engine colour after the boarder is destroyed.
    /// </summary>
    private GameController.Faction unitDoingBoardingFaction;
    private Color unitDoingBoardingEngineColor;
    private List<Turret> unitBeingBoardedTurrets = new List<Turret>();
    private List<Hangar> unitBeingBoardedHangars = new List<Hangar>();
    /// <summary>
    /// Filled by AddAllUnitsSpritesToList during a capture and emptied by ResetInformation.
    /// </summary>
    private List<SpriteRenderer> unitBeingBoardedSprites = new List<SpriteRenderer>();

    /// <summary>
    /// Reads the size of the player soldier area once. DrawSoldiers uses it for the enemy area as
    /// well, so both areas are assumed to share one size.
    /// </summary>
    private void Awake()
    {
        instance = this;
        unitAreaWidth = playerUnitArea.GetComponent<RectTransform>().sizeDelta.x;
        unitAreaHeight = playerUnitArea.GetComponent<RectTransform>().sizeDelta.y;
        rowUnitSpacing = 12f;
        // Neutral and a transparent colour are the defaults until a boarder's values are cached; a
        // boarder with no engine leaves the colour unchanged.
        unitDoingBoardingFaction = GameController.Faction.Neutral;
        unitDoingBoardingEngineColor = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Lays soldier icons out in rows from the top-left of the area and appends each Image to the
    /// given list, which later acts as that side's marine count.
    /// </summary>
    private void DrawSoldiers(int amountSoldiers, GameObject unitArea, List<Image> unitImageList)
    {
        // Example: width 240 and spacing 12 give 20 per row; height 60 and texture height 16 give
        // 3 rows.
        amountPerRow = (int)(unitAreaWidth / rowUnitSpacing);
        amountRows = (int)(unitAreaHeight / soldierSprite.texture.height);
        row = 0;
        // Integer division. With 100 soldiers and 20 per row, 100/20 = 5 > 3, so spacing drops to
        // 11 (21 per row, 4), then 10 (24 per row, 4), then 9 (26 per row, 3), where the loop
        // stops. The row count does not change inside the loop.
        while (amountSoldiers / amountPerRow > amountRows) {
            rowUnitSpacing -= 1;
            amountPerRow = (int)(unitAreaWidth / rowUnitSpacing);
            amountRows = (int)(unitAreaHeight / soldierSprite.texture.height);
        }
        for (int i = 0; i < amountSoldiers; i++) {
            // Starts a new row each time the index reaches a multiple of amountPerRow, except at
            // index 0.
            if (i % amountPerRow == 0 && i > 0) {
                row++;
            }
            GameObject draggableImage = new GameObject();
            Image draggableSpriteImg = draggableImage.AddComponent<Image>();
            draggableSpriteImg.sprite = soldierSprite;
            draggableImage.transform.SetParent(unitArea.transform, false);
            draggableImage.GetComponent<RectTransform>().sizeDelta = new Vector2(draggableSpriteImg.sprite.texture.width, draggableSpriteImg.sprite.texture.height);
            draggableImage.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1);
            usedWidth += draggableSpriteImg.sprite.texture.width;
            // The x term reduces to (i mod amountPerRow) * spacing - width/2, the column offset
            // from the left edge. The y term moves down one texture height per row from the top.
            // For example, with 24 per row and spacing 10, i = 25 is row 1, column 1, at x = 10 -
            // width/2.
            draggableImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(draggableImage.GetComponent<RectTransform>().anchoredPosition.x + (i * rowUnitSpacing - row * amountPerRow * rowUnitSpacing) - unitAreaWidth / 2, draggableImage.GetComponent<RectTransform>().anchoredPosition.y + (unitAreaHeight / 2) - row * soldierSprite.texture.height);
            unitImageList.Add(draggableSpriteImg);
        }
    }

    /// <summary>
    /// Entry point for a shown fight. The player's marines go on the player side whichever ship is
    /// boarding; the fight starts at once through OnClickStartBoardingBattle.
    /// </summary>
    public void SetUpBoardingScreen(GameObject unitBeingBoarded, GameObject unitDoingTheBoarding, int playerMarines, int enemyMarines)
    {
        // Stops any previous fight or fade coroutines on this object before its icons are cleared.
        StopAllCoroutines();
        uiBattleInProgress = true;
        startBattleButton.interactable = true;
        // Takes the enemy faction from whichever ship is not the player's. If both are not, the
        // boarder's faction wins because it is checked last. If both are the player's, the
        // previous value stays.
        if (unitBeingBoarded.GetComponent<ShipAI>().faction != GameController.Faction.Player) {
            enemyFaction = unitBeingBoarded.GetComponent<ShipAI>().faction;
        }
        if (unitDoingTheBoarding.GetComponent<ShipAI>().faction != GameController.Faction.Player) {
            enemyFaction = unitDoingTheBoarding.GetComponent<ShipAI>().faction;
        }

        // Must run after enemyFaction is chosen, because it picks the portrait and bonuses from
        // it.
        SetEnemySettingsAccordingToRace();
        SetPlayerSettings();
        boardingUnitArea.GetComponent<DrawSprites>().ClearSprites();
        ResetInformation();
        boardingUnitArea.GetComponent<DrawSprites>().objectToDrawFrom = unitBeingBoarded;
        boardingUnitArea.GetComponent<DrawSprites>().AddSpriteObjectsToList();
        boardingUnitArea.GetComponent<DrawSprites>().DrawSpritesFromObjectToUI();
        DrawSoldiers(playerMarines, playerUnitArea, playerUnitImages);
        DrawSoldiers(enemyMarines, enemyUnitArea, enemyUnitImages);

        // Stored after drawing and before SaveUnitDoingTheBoardingValues, which reads
        // unitDoingTheBoarding.
        this.unitBeingBoarded = unitBeingBoarded;
        this.unitDoingTheBoarding = unitDoingTheBoarding;
        SaveUnitDoingTheBoardingValues();
        OnClickStartBoardingBattle();
    }

    /// <summary>
    /// Settles a fight between two non-shown units without UI or delay, then destroys the boarder
    /// just as a shown fight does.
    /// </summary>
    public void BoardBattleAIvsAI(GameObject unitBeingBoarded, GameObject unitDoingTheBoarding, int marinesForUnitBoarding, int marinesForUnitBeingBoarded)
    {
        this.unitBeingBoarded = unitBeingBoarded;
        this.unitDoingTheBoarding = unitDoingTheBoarding;
        SaveUnitDoingTheBoardingValues();

        float amountMarinesOfUnitBoardingRemaining = marinesForUnitBoarding;
        // The boarder uses its faction's attack bonus and the defender its defence bonus. A
        // faction missing from those lookups, such as Player, gets 0.
        float unitBoardingBonus = GetFactionAttackBonus(unitDoingTheBoarding.GetComponent<ShipAI>().faction);
        float unitBeingBoardedAmount = marinesForUnitBeingBoarded;
        float unitBeingBoardedBonus = GetFactionDefenseBonus(unitBeingBoarded.GetComponent<ShipAI>().faction);

        // Each round removes one marine from one side. If either count starts at 0 or below, no
        // round is played.
        while (amountMarinesOfUnitBoardingRemaining > 0 && unitBeingBoardedAmount > 0) {
            // Despite its name, this is the defender's roll. With attack 0.2 and defence 0.1, the
            // defender's roll is scaled by 0.9 and the boarder's by 1.1. Random.Range with ints
            // returns 0 to 99.
            float playerBattleValue = UnityEngine.Random.Range(0, 100) * (1 + unitBeingBoardedBonus - unitBoardingBonus);
            float enemyBattleValue = UnityEngine.Random.Range(0, 100) * (1 + unitBoardingBonus - unitBeingBoardedBonus);
            // A tie costs the defender a marine.
            if (playerBattleValue > enemyBattleValue) amountMarinesOfUnitBoardingRemaining--;
            else unitBeingBoardedAmount--;
        }
        // While defenders remain, the ship keeps them. Otherwise it is captured, or exploded if it
        // is a base, and carries the boarders who are left, which can be 0 if both counts started
        // at 0.
        if (unitBeingBoardedAmount > 0) {
            unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = (int)unitBeingBoardedAmount;
        } else {
            ChangeAllegianceOfUnit();
            unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = (int)amountMarinesOfUnitBoardingRemaining;
        }
        unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().UpdateMarinesBar();
        DestroyAndProceed();
    }

    /// <summary>
    /// Caches the boarder's faction and, if it has an Engine child with an EngineExhaustScript, the
    /// particle start colour. ChangeEngineExhaustColor later applies that colour to a captured
    /// ship.
    /// </summary>
    private void SaveUnitDoingTheBoardingValues()
    {
        unitDoingBoardingFaction = unitDoingTheBoarding.GetComponent<ShipAI>().faction;
        if (unitDoingTheBoarding.transform.Find("ShipSprite").Find("Engine") != null && unitDoingTheBoarding.transform.Find("ShipSprite").Find("Engine").GetComponent<EngineExhaustScript>() != null) {
            unitDoingBoardingEngineColor = unitDoingTheBoarding.transform.Find("ShipSprite").Find("Engine").GetComponent<EngineExhaustScript>().engineParticleSystem.main.startColor.color;
        }
    }

    /// <summary>
    /// Also runs when the button is clicked. Disabling the button blocks a second fight coroutine
    /// while one is running.
    /// </summary>
    public void OnClickStartBoardingBattle()
    {
        StartCoroutine(DoBattleAllUnits());
        startBattleButton.interactable = false;
        SoundManager.instance.PlaySound(SoundManager.SoundClip.ScifiBattle);
    }

    /// <summary>
    /// One round of a shown fight: the player's roll is scaled by player attack minus enemy
    /// defence, the enemy's by the reverse. The player wins ties. The loser's last icon starts
    /// fading and leaves its list at once, so the counts drop before the fade ends.
    /// </summary>
    private void DoBattleBetweenTwoUnits()
    {
        float playerBattleValue = UnityEngine.Random.Range(0, 100) * (1 + playerAttackBonus - enemyDefenseBonus);
        float enemyBattleValue = UnityEngine.Random.Range(0, 100) * (1 + enemyAttackBonus - playerDefenseBonus);
        if (enemyUnitImages.Count > 0 && playerUnitImages.Count > 0) {
            if (playerBattleValue >= enemyBattleValue) { //player has won
                StartCoroutine(FadeOutMarine(enemyUnitImages[enemyUnitImages.Count - 1]));
                enemyUnitImages.RemoveAt(enemyUnitImages.Count - 1);
            } else { //enemy has won
                StartCoroutine(FadeOutMarine(playerUnitImages[playerUnitImages.Count - 1]));
                playerUnitImages.RemoveAt(playerUnitImages.Count - 1);
            }
        }
    }

    /// <summary>
    /// Plays rounds until one side has no icons, then writes the remaining marines to the boarded
    /// ship and closes the screen.
    /// </summary>
    private IEnumerator DoBattleAllUnits()
    {
        // Counted once, so each pause is battleLength / total. With battleLength 10 and 40 + 20
        // soldiers, each pause is 1/6 s, and at most 59 rounds take about 9.8 s. With no soldiers
        // the loop is skipped, so no division happens.
        int totalAmountUnits = enemyUnitImages.Count + playerUnitImages.Count;
        while (enemyUnitImages.Count > 0 && playerUnitImages.Count > 0) {
            DoBattleBetweenTwoUnits();
            // Realtime waits keep the fight running while the game is paused, which it stays until
            // DestroyAndProceed unpauses it.
            yield return new WaitForSecondsRealtime(battleLength / totalAmountUnits);
        }
        // Outcome rules, using the faction on ShipUnit: player marines gone on a player ship means
        // the enemy captures it; enemy marines gone on a non-player ship means the player captures
        // it; otherwise the owner keeps the ship with its own side's remaining icons.
        if (unitBeingBoarded != null) {
            if (playerUnitImages.Count <= 0 && unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player) {
                ChangeAllegianceOfUnit();
                unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = enemyUnitImages.Count;
            } else if (enemyUnitImages.Count <= 0 && unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction != GameController.Faction.Player) {
                ChangeAllegianceOfUnit();
                unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = playerUnitImages.Count;
            } else if (unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player) {
                unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = playerUnitImages.Count;
            } else {
                unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = enemyUnitImages.Count;
            }
            unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().UpdateMarinesBar();
        }
        DestroyAndProceed();
        uiBattleInProgress = false;
    }

    /// <summary>
    /// Swaps the icon to the death sprite at 10% alpha and raises alpha by 0.04 per step. (1 - 0.1)
    /// / 0.04 rounds up to 23 steps, after which the icon object is destroyed.
    /// </summary>
    private IEnumerator FadeOutMarine(Image unitImage)
    {
        unitImage.sprite = soldierDeathSprite;
        Color startColor = unitImage.color;
        startColor.a = 0.1f;
        unitImage.color = startColor;
        while (unitImage.color.a < 1) {
            if (unitImage != null) {
                Color c = unitImage.color;
                c.a += 0.04f;
                unitImage.color = c;
            }
            float timeToWait = Time.deltaTime;
            // Time.deltaTime is 0 while the time scale is 0, so a fixed 0.013 s step keeps the
            // fade moving during the pause.
            if (Time.deltaTime == 0) {
                timeToWait = 0.013f;
            }
            yield return new WaitForSecondsRealtime(timeToWait);
        }
        if (unitImage != null) {
            Destroy(unitImage.gameObject);
        }
    }

    /// <summary>
    /// Closes the boarding screen and unpauses. If the boarder still exists, it is first detached
    /// from its parent hangar's list and focus, removed from the unit scanner and destroyed, so its
    /// marines are used up whatever the outcome.
    /// </summary>
    private void DestroyAndProceed()
    {
        if (unitDoingTheBoarding == null) {
            menuScreen.SetActive(false);
            UIVisibilityManager.instance.SetDarkeningPanel();
            PauseScript.instance.UnPauseAndReturnToPrevious();
            return;
        }
        if (unitDoingTheBoarding.transform.Find("ShipSprite").GetComponent<FighterScript>() != null && unitDoingTheBoarding.transform.Find("ShipSprite").GetComponent<FighterScript>().parentHangar != null) {
            unitDoingTheBoarding.transform.Find("ShipSprite").GetComponent<FighterScript>().RemoveFromParentHangarList();
            unitDoingTheBoarding.transform.Find("ShipSprite").GetComponent<FighterScript>().parentHangar.GetComponent<Hangar>().hangarFocusTarget = null;
        }
        GameUnitsScanner.instance.RemoveUnit(unitDoingTheBoarding);
        Destroy(unitDoingTheBoarding);
        menuScreen.SetActive(false);
        UIVisibilityManager.instance.SetDarkeningPanel();
        PauseScript.instance.UnPauseAndReturnToPrevious();
    }

    /// <summary>
    /// Ships tagged EnemyBase or Battlestation explode instead of changing sides. Any other ship
    /// gets every faction-holding component set to the cached boarder faction, between removal from
    /// and re-adding to the unit scanner.
    /// </summary>
    private void ChangeAllegianceOfUnit()
    {
        if (unitBeingBoarded.tag == "EnemyBase" || unitBeingBoarded.tag == "Battlestation") {
            unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShip();
        } else {
            GameUnitsScanner.instance.RemoveUnit(unitBeingBoarded); //Changing faction for below methods

            GameUnitsScanner.instance.RemoveUnitFromAllUnitLists(unitBeingBoarded);
            // These steps use the old faction, so they run before the reassignment below, and
            // strip player-only UI from a ship the player is losing.
            if (unitBeingBoarded.GetComponent<ShipAI>().faction == GameController.Faction.Player) {
                unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().RemoveHangarsFromFocusController();
                unitBeingBoarded.transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
                UIVisibilityManager.instance.CheckAndDisableIfUnitInBuildMenu(unitBeingBoarded);
            }

            if (unitBeingBoarded.GetComponent<Revealer>().faction == GameController.Faction.Player) {
                unitBeingBoarded.GetComponent<Revealer>().ForceDrawingForShortduration();
                unitBeingBoarded.GetComponent<Revealer>().DisableRevealer();
                unitBeingBoarded.transform.Find("MoveIcon").GetComponent<SpriteRenderer>().enabled = false;
            }

            // ShipAI, ShipUnit, Revealer, MoveIconScript and, if present, the shield each hold
            // their own faction and are all set here.
            unitBeingBoarded.GetComponent<ShipAI>().faction = unitDoingBoardingFaction;
            unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction = unitDoingBoardingFaction;
            unitBeingBoarded.GetComponent<Revealer>().faction = unitDoingBoardingFaction;
            unitBeingBoarded.transform.Find("MoveIcon").GetComponent<MoveIconScript>().faction = unitDoingBoardingFaction;
            if (unitBeingBoarded.transform.Find("ShipSprite").Find("Shield") != null) {
                unitBeingBoarded.transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().faction = unitDoingBoardingFaction;
            }

            // Re-added only after every faction field has changed, so the scanner files the ship
            // under its new owner.
            GameUnitsScanner.instance.AddUnit(unitBeingBoarded);

            // A ship gained by the player gets its acceleration settings checked and the player's
            // global turret upgrades applied.
            if (unitBeingBoarded.GetComponent<ShipAI>().faction == GameController.Faction.Player) {
                unitBeingBoarded.GetComponent<ShipAI>().EnsureAccelerationSettings();
                GlobalTurretUpgrades.instance.LoadGlobalSettingsForPlayerUnit(unitBeingBoarded);
            }

            if (unitBeingBoarded.GetComponent<Revealer>().faction == GameController.Faction.Player) { //Might be the case when capturing NPC ship
                unitBeingBoarded.GetComponent<Revealer>().EnableRevealer();
                unitBeingBoarded.GetComponent<Revealer>().ceaseFireEnabled = false;
                unitBeingBoarded.transform.Find("MoveIcon").GetComponent<SpriteRenderer>().enabled = true;
                unitBeingBoarded.transform.Find("MoveIcon").gameObject.SetActive(false);
            }
            // A non-player owner allied with the player keeps the ship revealed; one not allied
            // has its revealer turned off.
            if (unitBeingBoarded.GetComponent<ShipAI>().faction != GameController.Faction.Player && GameController.instance.AlliancesCheck(unitBeingBoarded.GetComponent<ShipAI>().faction, GameController.Faction.Player)) { //Might be the case when capturing Enemy ship
                unitBeingBoarded.GetComponent<Revealer>().EnableRevealer();
            }
            if (unitBeingBoarded.GetComponent<ShipAI>().faction != GameController.Faction.Player && !GameController.instance.AlliancesCheck(unitBeingBoarded.GetComponent<ShipAI>().faction, GameController.Faction.Player)) {
                unitBeingBoarded.GetComponent<Revealer>().DisableRevealer();
            }

            // Turrets and hangars hold their own faction, so each one found in the ship's slots is
            // switched too. Player hangars also get a focus icon.
            AddAllUnitTurretsAndHangarsToLists();
            for (int i = 0; i < unitBeingBoardedTurrets.Count; i++) {
                unitBeingBoardedTurrets[i].faction = unitDoingBoardingFaction;
            }
            for (int i = 0; i < unitBeingBoardedHangars.Count; i++) {
                unitBeingBoardedHangars[i].faction = unitDoingBoardingFaction;
                if (unitBeingBoardedHangars[i].faction == GameController.Faction.Player) {
                    UIVisibilityManager.instance.PlaceHangarFocusIcon(unitBeingBoardedHangars[i].gameObject);

                }
            }
            AddAllUnitsSpritesToList();
            ChangeEngineExhaustColor();

            // Removes the ship from every known selection list so the player cannot keep ordering
            // a ship they no longer own.
            if (InputController.instance.selectedPlayerUnitsList.Contains(unitBeingBoarded)) {
                InputController.instance.selectedPlayerUnitsList.Remove(unitBeingBoarded);
                unitBeingBoarded.transform.Find("UnitSelected").gameObject.SetActive(false);
            }
            if (PCInputController.instance != null) {
                PCInputController.instance.RemoveUnitFromSelected(unitBeingBoarded);
            }
            if (TouchInputController.instance != null) {
                TouchInputController.instance.RemoveUnitFromSelected(unitBeingBoarded);
            }

            // Ships of the new owner that were targeting this ship drop that target, since it is
            // now on their side.
            List<GameObject> alienShips = GameUnitsScanner.instance.GetAllShipsListForFaction(unitDoingBoardingFaction);
            for (int i = 0; i < alienShips.Count; i++) {
                if (alienShips[i].GetComponent<ShipAI>().targetShip == unitBeingBoarded) {
                    alienShips[i].GetComponent<ShipAI>().focusTarget = null;
                    alienShips[i].GetComponent<ShipAI>().targetShip = null;
                }
            }
            // Resets the ship to Available under its new owner and refreshes its minimap entry if
            // it has one.
            unitBeingBoarded.GetComponent<ShipAI>().shipState = ShipAI.ShipState.Available;
            if (unitBeingBoarded.GetComponent<MiniMapItem>() != null) {
                unitBeingBoarded.GetComponent<MiniMapItem>().RefreshMiniMapItemSettings();
            }

            // The circle renderer is switched off for non-player owners.
            if (unitBeingBoarded.GetComponent<CircleRenderer>() != null && unitBeingBoarded.GetComponent<ShipAI>().faction != GameController.Faction.Player) {
                unitBeingBoarded.GetComponent<CircleRenderer>().DisableLineRenderer();
            }
        }
    }

    /// <summary>
    /// Rebuilds the turret and hangar lists from the ship's slots. Only the first child of each
    /// slot is taken; empty slots are skipped. Point-defence turrets go into the same list as the
    /// others.
    /// </summary>
    private void AddAllUnitTurretsAndHangarsToLists()
    {
        unitBeingBoardedTurrets.Clear();
        unitBeingBoardedHangars.Clear();
        for (int i = 0; i < unitBeingBoarded.GetComponent<ShipAI>().turretSlots.Count; i++) {
            if (unitBeingBoarded.GetComponent<ShipAI>().turretSlots[i].transform.childCount > 0) {
                unitBeingBoardedTurrets.Add(unitBeingBoarded.GetComponent<ShipAI>().turretSlots[i].transform.GetChild(0).GetComponent<Turret>());
            }
        }
        for (int i = 0; i < unitBeingBoarded.GetComponent<ShipAI>().pdTurretSlots.Count; i++) {
            if (unitBeingBoarded.GetComponent<ShipAI>().pdTurretSlots[i].transform.childCount > 0) {
                unitBeingBoardedTurrets.Add(unitBeingBoarded.GetComponent<ShipAI>().pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>());
            }
        }
        for (int i = 0; i < unitBeingBoarded.GetComponent<ShipAI>().hangarSlots.Count; i++) {
            if (unitBeingBoarded.GetComponent<ShipAI>().hangarSlots[i].transform.childCount > 0) {
                unitBeingBoardedHangars.Add(unitBeingBoarded.GetComponent<ShipAI>().hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>());
            }
        }
    }

    /// <summary>
    /// Appends the ShipUnit's sprite renderers to the list without clearing it first;
    /// ResetInformation clears it at the start of each shown fight.
    /// </summary>
    private void AddAllUnitsSpritesToList()
    {
        for (int i = 0; i < unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites.Count; i++) {
            unitBeingBoardedSprites.Add(unitBeingBoarded.transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites[i]);
        }
    }

    private void ChangeEngineExhaustColor()
    {
        if (unitBeingBoarded.transform.Find("ShipSprite").Find("Engine") != null && unitBeingBoarded.transform.Find("ShipSprite").Find("Engine").GetComponent<EngineExhaustScript>() != null) {
            unitBeingBoarded.transform.Find("ShipSprite").Find("Engine").GetComponent<EngineExhaustScript>().ChangeEngineColors(unitDoingBoardingEngineColor);
        }
    }

    /// <summary>
    /// Sets the enemy portrait and bonuses for the six listed factions. Any other faction leaves
    /// the values from the previous fight, which the labels then show.
    /// </summary>
    private void SetEnemySettingsAccordingToRace()
    {
        if (enemyFaction == GameController.Faction.Schillae) {
            enemyCharacter.sprite = schillaeCharacter;
            enemyAttackBonus = schillaeAttackBonus;
            enemyDefenseBonus = schillaeDefenseBonus;
        } else if (enemyFaction == GameController.Faction.Trolgar) {
            enemyCharacter.sprite = trolgarCharacter;
            enemyAttackBonus = trolgarAttackBonus;
            enemyDefenseBonus = trolgarDefenseBonus;
        } else if (enemyFaction == GameController.Faction.Celestial) {
            enemyCharacter.sprite = celestialCharacter;
            enemyAttackBonus = celestialAttackBonus;
            enemyDefenseBonus = celestialDefenseBonus;
        } else if (enemyFaction == GameController.Faction.Unknown) {
            enemyCharacter.sprite = unknownCharacter;
            enemyAttackBonus = unknownAttackBonus;
            enemyDefenseBonus = unknownDefenseBonus;
        } else if (enemyFaction == GameController.Faction.Wanderer) {
            enemyCharacter.sprite = wandererCharacter;
            enemyAttackBonus = wandererAttackBonus;
            enemyDefenseBonus = wandererDefenseBonus;
        } else if (enemyFaction == GameController.Faction.Guardian) {
            enemyCharacter.sprite = guardianCharacter;
            enemyAttackBonus = guardianAttackBonus;
            enemyDefenseBonus = guardianDefenseBonus;
        }
        // Shown as a percentage: a bonus of 0.15 appears as "15%".
        enemyAttackBonusText.text = (enemyAttackBonus * 100).ToString() + "%";
        enemyDefenseBonusText.text = (enemyDefenseBonus * 100).ToString() + "%";
    }

    /// <summary>
    /// Player bonuses are the configured base plus research, for example 0.1 + 0.05 shown as "15%".
    /// </summary>
    private void SetPlayerSettings()
    {
        playerAttackBonus = playerStartAttackBonus + ResearchController.instance.marineAttackBonus;
        playerDefenseBonus = playerStartDefenseBonus + ResearchController.instance.marineDefenseBonus;

        playerAttackBonusText.text = (playerAttackBonus * 100).ToString() + "%";
        playerDefenseBonusText.text = (playerDefenseBonus * 100).ToString() + "%";
    }

    /// <summary>
    /// Clears icons and lists left over from the previous fight.
    /// </summary>
    private void ResetInformation()
    {
        // Destroy takes effect only at the end of the frame, so childCount stays the same and
        // indexing through the children removes all of them.
        for (int i = 0; i < playerUnitArea.transform.childCount; i++) {
            Destroy(playerUnitArea.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < enemyUnitArea.transform.childCount; i++) {
            Destroy(enemyUnitArea.transform.GetChild(i).gameObject);
        }
        playerUnitImages.Clear();
        enemyUnitImages.Clear();
        unitBeingBoardedHangars.Clear();
        unitBeingBoardedTurrets.Clear();
        unitBeingBoardedSprites.Clear();
        boardingUnitArea.GetComponent<DrawSprites>().ClearSprites();
    }

    /// <summary>
    /// Returns 0 for any faction not listed, including Player and Neutral.
    /// </summary>
    private float GetFactionDefenseBonus(GameController.Faction faction)
    {
        float enemyDefenseBonus = 0;
        if (faction == GameController.Faction.Schillae) {
            enemyDefenseBonus = schillaeDefenseBonus;
        } else if (faction == GameController.Faction.Trolgar) {
            enemyDefenseBonus = trolgarDefenseBonus;
        } else if (faction == GameController.Faction.Celestial) {
            enemyDefenseBonus = celestialDefenseBonus;
        } else if (faction == GameController.Faction.Unknown) {
            enemyDefenseBonus = unknownDefenseBonus;
        } else if (faction == GameController.Faction.Wanderer) {
            enemyDefenseBonus = wandererDefenseBonus;
        } else if (faction == GameController.Faction.Guardian) {
            enemyDefenseBonus = guardianDefenseBonus;
        }
        return enemyDefenseBonus;
    }

    /// <summary>
    /// Same mapping as GetFactionDefenseBonus, but for attack values. Unlisted factions get 0.
    /// </summary>
    private float GetFactionAttackBonus(GameController.Faction faction)
    {
        float enemyAttackBonus = 0;
        if (faction == GameController.Faction.Schillae) {
            enemyAttackBonus = schillaeAttackBonus;
        } else if (faction == GameController.Faction.Trolgar) {
            enemyAttackBonus = trolgarAttackBonus;
        } else if (faction == GameController.Faction.Celestial) {
            enemyAttackBonus = celestialAttackBonus;
        } else if (faction == GameController.Faction.Unknown) {
            enemyAttackBonus = unknownAttackBonus;
        } else if (faction == GameController.Faction.Wanderer) {
            enemyAttackBonus = wandererAttackBonus;
        } else if (faction == GameController.Faction.Guardian) {
            enemyAttackBonus = guardianAttackBonus;
        }
        return enemyAttackBonus;
    }
}
