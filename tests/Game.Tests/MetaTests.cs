/*
 * Covers the star map's XP unlock window, the cloud pop-up, crew selection, sounds and music, UI
 * scaling, credits and the game speed button. Some tests boot twice on one data folder so the
 * second boot reads what the first saved. StartSkirmish reaches the battle by clicking skirmish
 * and then launch, settling frames after each. OpenUnlocks loads StarMap and opens the Permanence
 * window, whose buttons Click presses by path.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// XP unlocks, meta stats, crew selection, audio, UI scaling, credits and the game speed button, in the
// host's star map, menus and battle.
public class MetaTests
{
    // The star map's XP unlock window, opened with its unlockables button.
    static Permanence OpenUnlocks()
    {
        // StarMap is settled before the button is clicked, and one more frame runs before the
        // window's instance is returned.
        SceneManager.LoadScene("StarMap");
        HostGame.Settle();
        MapMenuUIController.instance.OnClickUnlockablesButton();
        PlayerLoop.Step();
        return Permanence.instance;
    }

    // A click on the window's button at this path.
    static void Click(string path) { Permanence.instance.transform.Find(path).GetComponent<Button>().OnPointerClick(null); }

    [Fact]
    public void UnlockingSpendsTheXPSavesTheUnlockAndTheBattleGetsIt()
    {
        string data = Fixture.NewDataDir();
        Fixture.Boot(data);
        // 35 XP is spent through the test. The homing tree's unlock clicks leave 20, the marine
        // clone and the first cash bonus use the rest, and the upgrade bonus then fails at 0.
        GameStats.instance.currentXP = 35;
        Permanence permanence = OpenUnlocks();
        Assert.True(permanence.holder.activeSelf);
        // a tree shows its abilities and the statistics of the missile turret its first research makes available
        Click("Holder/ResearchTreeHoming/HomingTree");
        Assert.Equal(1, permanence.researchContentInfoAbility4.transform.childCount);
        // The missile turret's range appears as "800" on the range slider's number.
        Assert.Equal("800", permanence.turretRangeSlider.transform.Find("SliderNumber").GetComponent<Text>().text);
        Click("unlockButton");
        Click("unlockButton");
        Assert.Equal("20", permanence.xpAmountText.text);
        Assert.False(permanence.unlockButton.interactable);
        // another tree in the same frame (the homing abilities are destroyed only at the frame's end): its first ability shows
        Click("Holder/ResearchTreeRapidFire/RapidFireTree");
        Assert.Equal("Research8_1", permanence.infoText.GetComponent<I2.Loc.Localize>().Term);
        // Clicking the unit's area selects the marine clone, which the next unlock click buys.
        Click("Holder/UnitMarineClone/UnitSprite/UnitArea");
        Assert.Equal("PLAYERMARINECLONE", permanence.unitName.text);
        Click("unlockButton");
        Click("Holder/CashBonus1/BonusButton");
        Click("unlockButton");
        // Once the cash bonus is unlocked, its locked icon is hidden.
        Assert.False(permanence.holder.transform.Find("CashBonus1/PermanenceItem/LockedIcon").gameObject.activeSelf);
        // too little XP left for the next bonus
        Click("Holder/UpgradeBonus1/BonusButton");
        Click("unlockButton");
        Assert.Equal(0, GameStats.instance.currentXP);
        Assert.False(GameStats.instance.upgradeBonus1Unlocked);
        Assert.Equal(0, Fixture.Exceptions);

        // the next start: the unlocks are saved, the skirmish starts with the cash bonus (once) and sells the unit
        Fixture.Boot(data);
        Assert.True(GameStats.instance.researchTreeHomingUnlocked);
        StartSkirmish();
        // The player starts 2000 to 2100 above setStartingCash, and cashBonus1Unlocked reads false
        // after this start.
        Assert.InRange(GameController.instance.localPlayerData.currentCash - AIController.instance.setStartingCash, 2000, 2100);
        Assert.False(GameStats.instance.cashBonus1Unlocked);
        // The crew screen is closed before the reinforcement list opens. The bought clone is then
        // the only entry queued in the battlestation's BuildTurret list.
        CrewSelection.instance.OnClickStartButton();
        UIVisibilityManager.instance.OnClickReinforcementButton();
        PlayerLoop.Step();
        UnitInformation.instance.OnClickUnit(UnitInformation.instance.transform.parent.Find("UnitItems/ReinforcementUnitList/PlayerMarineClone/UnitSprite/UnitArea").gameObject);
        UnitInformation.instance.OnClickBuyUnit(null);
        Assert.Equal(new[] { UnitInformation.instance.unitPrefab }, GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().unitsToBuildList);
    }

    [Fact]
    public void CloudPopUpShowsOnceAfterEightyMinutesOfPlay()
    {
        string data = Fixture.NewDataDir();
        Fixture.Boot(data);
        Assert.False(PopUpNotifications.instance.cloudPopUp.activeSelf);
        // 300 × 16 + 1 = 4801, one above 4800. It is saved to disk so the next boot reads it and
        // shows the pop-up.
        GameStats.instance.totalPlayTime = 300 * 16 + 1;
        GameStats.instance.SaveDataToDisk();

        Fixture.Boot(data);
        Assert.True(PopUpNotifications.instance.cloudPopUp.activeSelf);
        // Answering No hides the pop-up, and a further boot on the same folder does not show it
        // again.
        PopUpNotifications.instance.OnClickCloudPopUpNo();
        Assert.False(PopUpNotifications.instance.cloudPopUp.activeSelf);
        Fixture.Boot(data);
        Assert.False(PopUpNotifications.instance.cloudPopUp.activeSelf);
    }

    static void StartSkirmish()
    {
        // Settling after each click leaves the battle scene active when this returns.
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
    }

    [Fact]
    public void CrewPlusMinusAndStartWriteThePlayerBonuses()
    {
        Fixture.Boot();
        StartSkirmish();
        CrewSelection crew = CrewSelection.instance;
        // Each crew type starts at 10 here, so one plus makes 11 scientists and one minus makes 9
        // pilots.
        crew.OnClickPlusButton(crew.scientistIconsArea);
        crew.OnClickMinusButton(crew.pilotIconsArea);
        Assert.Equal("11", crew.scientistAmountNumber.text);
        Assert.Equal("9", crew.pilotAmountNumber.text);
        Assert.Equal("35", crew.availableAmountNumber.text);

        // Start turns counts into player stats. Scientists × scientistToResearchRatio / 100 gives
        // researchBonus, engineers × engineerToBuildRatio / 100 gives buildTimeBonus, and pilots ×
        // pilotToHangarRatio, truncated, gives maxHangars. Engineers and marines together give
        // maxShips.
        crew.OnClickStartButton();
        PlayerStatistics player = GameController.instance.localPlayerData;
        Assert.Equal(11 * crew.scientistToResearchRatio / 100, player.researchBonus, 4);
        Assert.Equal(10 * crew.engineerToBuildRatio / 100, player.buildTimeBonus, 4);
        Assert.Equal((int)(9 * crew.pilotToHangarRatio), player.maxHangars);
        Assert.Equal((int)(10 * crew.engineerToShipRatio + 10 * crew.marineToShipRatio), player.maxShips);
        Assert.False(crew.crewSelectionScreen.activeSelf || LevelData.instance.crewMenuOpen);
    }

    [Fact]
    public void SoundsIgnoreRepeatsWithinTheirCooldownMusicFadesBetweenTracksAndTurretShotsPlayTheirSound()
    {
        Fixture.Boot();
        SoundManager sound = SoundManager.instance;
        // ErrorSound1 requested 0.1 s after Buy is ignored and the clip stays buySound. Requested
        // at 0.15 s, it replaces it with errorSound.
        sound.PlaySound(SoundManager.SoundClip.Buy);
        PlayerLoop.Step(0.1f);
        sound.PlaySound(SoundManager.SoundClip.ErrorSound1);
        Assert.Equal(sound.buySound, sound.audioSource.clip);
        PlayerLoop.Step(0.05f);
        sound.PlaySound(SoundManager.SoundClip.ErrorSound1);
        Assert.Equal(sound.errorSound, sound.audioSource.clip);

        MusicManager music = MusicManager.instance;
        music.isBattle = true;
        // After 3 s the idle source is silent and the battle source is at 0.5.
        // CheckAndSetMusicState then reverses this over the next 3 s.
        music.SwitchToBattleTrack();
        PlayerLoop.Run(3f);
        Assert.Equal(0f, music.idleAudioSource.volume);
        Assert.Equal(0.5f, music.battleAudioSource.volume, 2);
        music.CheckAndSetMusicState();
        PlayerLoop.Run(3f);
        Assert.Equal(0.5f, music.idleAudioSource.volume, 2);
        Assert.Equal(0f, music.battleAudioSource.volume);

        // the battle's sound pool
        StartSkirmish();
        SoundPoolManager pool = SoundPoolManager.instance;
        Func<int> lasers = () => SoundPoolManager.laserSOPool.Count(s => s.audioSource.isPlaying);
        // Two laser requests in one frame start one sound. A third request 0.25 s later starts a
        // second sound while the first still plays.
        pool.RequestPlaySound(SoundPoolManager.SoundObjectEnum.laserSO);
        pool.RequestPlaySound(SoundPoolManager.SoundObjectEnum.laserSO);
        Assert.Equal(1, lasers());
        PlayerLoop.Step(0.25f);
        pool.RequestPlaySound(SoundPoolManager.SoundObjectEnum.laserSO);
        Assert.Equal(2, lasers());

        // the battlestation's turret firing on screen at an enemy in its range
        Vector3 station = GameUnitsScanner.instance.battlestation.transform.position;
        // The enemy is placed 4 units from the station. Up to 150 frames run until any projectile
        // sound plays.
        UnityEngine.Object.Instantiate(AIController.instance.SchillaeTier3[0], station + new Vector3(4, 0, 0), Quaternion.identity);
        for (int i = 0; i < 150 && !SoundPoolManager.projectileSOPool.Any(s => s.audioSource.isPlaying); i++) PlayerLoop.Step();
        Assert.Contains(SoundPoolManager.projectileSOPool, s => s.audioSource.isPlaying);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void UIScalesToTheScreenCreditsScrollAndTheSpeedButtonCycles()
    {
        Fixture.Boot();
        Transform playButton = MainMenuUI.instance.itemHolder3.transform.Find("PlayButton");
        // At the boot resolution the play button is scaled to 0.65. After the switch to 1920×1080
        // it is at 0.75.
        Assert.Equal(0.65f, playButton.localScale.x, 3);
        Screen.SetResolution(1366, 768, true);
        ResolutionUIScaler.instance.ScaleUI();
        Screen.SetResolution(1920, 1080, true);
        Assert.Equal(0.75f, playButton.localScale.x, 3);

        MainMenuUI.instance.OnClickCreditsButton();
        Transform content = MainMenuUI.instance.creditsWindow.GetComponent<CreditsWindow>().scrollContent.transform;
        float y = content.position.y;
        // With timeScale 0 the credits still rise 20 units in one second, so the scrolling
        // advances on unscaled time.
        Time.timeScale = 0f;
        PlayerLoop.Run(1f);
        Assert.Equal(y + 20f, content.position.y, 2);

        StartSkirmish();
        GameSpeedButton speed = UIVisibilityManager.instance.gameSpeedButton.GetComponent<GameSpeedButton>();
        // The speed cycles 1 to 2, to 4 and back to 1, which brings back the normal speed icon.
        foreach (float scale in new[] { 2f, 4f, 1f })
        {
            speed.OnClickToggleSpeed();
            Assert.Equal(scale, Time.timeScale);
        }
        Assert.True(speed.normalSpeedIcon.activeSelf && !speed.fourXSpeedIcon.activeSelf);
    }
}
