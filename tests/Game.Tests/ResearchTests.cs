/*
 * Tests the battle's research menu. OpenResearchMenu boots the host, unlocks the given XP items,
 * launches a default skirmish, sets the player's researchBonus and opens the menu. Slot and
 * Research locate a slot's button and its ResearchObject by tree and ability number, and
 * StartResearch selects a slot and starts it. The tests then run frames or buy with upgrade
 * points. They check the ResearchObject flags, ResearchController's results, the shop and a ship's
 * speed.
 */
using LorraNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The research tree of the battle's research menu, ResearchObject's research through ResearchController, shop reveals.
public class ResearchTests
{
    // The battle as a skirmish launch starts it (with the research trees unlocked with XP), then the research menu opened
    // with the research button.
    static ResearchMenuScript OpenResearchMenu(float researchBonus, params GameStats.UnlockableItem[] unlocked)
    {
        Fixture.Boot();
        // Items are unlocked before launch so the battle starts with their trees open.
        foreach (GameStats.UnlockableItem item in unlocked) GameStats.instance.UnlockPermanentItem(item);
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
        // Every lookup below needs the battle scene, so the launch must end in Main.
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        GameController.instance.localPlayerData.researchBonus = researchBonus;
        UIVisibilityManager.instance.OnClickResearchButton();
        PlayerLoop.Step();
        return ResearchMenuScript.instance;
    }

    // researchTrees/ResearchTree<tree>/Ability<ability>: the slot button the player clicks; its first child is the ResearchObject.
    static GameObject Slot(int tree, int ability)
    {
        return ResearchMenuScript.instance.researchTrees.transform.Find("ResearchTree" + tree + "/Ability" + ability).gameObject;
    }

    static ResearchObject Research(int tree, int ability)
    {
        return Slot(tree, ability).transform.GetChild(0).GetComponent<ResearchObject>();
    }

    static void StartResearch(int tree, int ability)
    {
        // Starting acts on the selected slot, so a slot that cannot be selected starts nothing.
        ResearchMenuScript.instance.OnClickAbilityInTree(Slot(tree, ability));
        ResearchMenuScript.instance.OnClickStartResearch();
    }

    [Fact]
    public void StartedResearchCountsDownWhileTheGameRunsThenOpensTheNextSlotAndAppliesItsResearch()
    {
        ResearchMenuScript menu = OpenResearchMenu(0.9f);

        menu.OnClickAbilityInTree(Slot(5, 1));
        // Time left is the tier's base time × (1 − researchBonus) × the tree's factor, here 160 ×
        // 0.1 = 16. The cost shown is half of that, 8.
        Assert.Equal(16f, menu.researchTimeLeft, 3);
        Assert.Equal("8", menu.buyResearchText.text);
        menu.OnClickStartResearch();
        Assert.True(Research(5, 1).isUnderResearch);
        // a look at a tree not unlocked with XP meanwhile leaves nothing selected; the research goes on
        menu.OnClickAbilityInTree(Slot(8, 1));
        // The research button closes the menu and the game runs at timeScale 1, so the research
        // counts down during the following frames.
        UIVisibilityManager.instance.OnClickResearchButton();
        Assert.Equal(1f, Time.timeScale);

        // 18 s exceeds the 16 s needed. Completion opens slot 2 only, sets RefineryMechanics1 with
        // a 0.05 cash bonus and shows the completed window, which pauses the game.
        PlayerLoop.Run(18f);

        Assert.True(Research(5, 1).isResearched);
        Assert.True(Research(5, 2).isAvailableForResearch);
        Assert.False(Research(5, 3).isAvailableForResearch);
        Assert.Equal(ResearchController.ImprovedScrap.RefineryMechanics1, ResearchController.instance.improvedScrap);
        Assert.Equal(0.05f, ResearchController.instance.researchCashUpgrdBonus);
        Assert.True(UIVisibilityManager.instance.researchCompletedWindow.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void TimeAndCostComeFromTheSlotTierTheTreeFactorAndTheResearchBonus()
    {
        ResearchMenuScript menu = OpenResearchMenu(0.25f);

        menu.OnClickAbilityInTree(Slot(1, 3));
        // With a bonus of 0.25, tier 3 takes 300 × 0.75 = 225 s and costs 112, half of 225
        // truncated. Tree 2 with factor 2 takes 160 × 2 × 0.75 = 240 s and costs 120.
        Assert.Equal(300 * 0.75f, menu.researchTimeLeft, 3);
        Assert.Equal("112", menu.buyResearchText.text);

        menu.researchTree2TimeFactor = 2f;
        menu.OnClickAbilityInTree(Slot(2, 1));
        Assert.Equal(160 * 2 * 0.75f, menu.researchTimeLeft, 3);
        Assert.Equal("120", menu.buyResearchText.text);
    }

    [Fact]
    public void BuyingCompletesTheResearchForUpgradePointsAndRefineryMechanics2GivesACashBonusTheGameControllerPays()
    {
        ResearchMenuScript menu = OpenResearchMenu(0f);
        PlayerStatistics player = GameController.instance.localPlayerData;
        // With a bonus of 0, slot 5/1 costs 80, half of 160, and 5/2 costs 110, which leaves 10 of
        // the 200 points.
        player.currentUpgradePoints = 200;

        StartResearch(5, 1);
        menu.OnClickBuyResearch();
        Assert.Equal(200 - 80, player.currentUpgradePoints);
        StartResearch(5, 2);
        menu.OnClickBuyResearch();
        Assert.Equal(120 - 110, player.currentUpgradePoints);
        Assert.True(Research(5, 2).isResearched);
        // The second refinery research moves improvedScrap to RefineryMechanics2 and raises
        // researchCashUpgrdBonus from 0.05 to 0.1.
        Assert.Equal(ResearchController.ImprovedScrap.RefineryMechanics2, ResearchController.instance.improvedScrap);
        Assert.Equal(0.1f, ResearchController.instance.researchCashUpgrdBonus);

        // too few upgrade points: the research goes on
        StartResearch(5, 3);
        // With only 10 points the buy is refused, so the research stays started and the points
        // stay unchanged.
        menu.OnClickBuyResearch();
        Assert.False(Research(5, 3).isResearched);
        Assert.Equal(10, player.currentUpgradePoints);

        // The menu is closed so the game runs, and cash is read just before the 11.5 s run.
        UIVisibilityManager.instance.OnClickResearchButton();
        int cash = player.currentCash;
        PlayerLoop.Run(11.5f);
        Assert.Equal("11", UIVisibilityManager.instance.cashPerSecondText.text);
        // 10 a second, and the bonus of 0.1 x 10 a second paid as 11 once it passes 10
        Assert.Equal(1, (player.currentCash - cash) % 10);
    }

    [Fact]
    public void ALockedSlotCannotStartAndCancelStopsTheResearch()
    {
        ResearchMenuScript menu = OpenResearchMenu(0.9f, GameStats.UnlockableItem.ResearchTreeHoming);

        // the tree's next step is not open yet
        StartResearch(1, 2);
        Assert.False(Research(1, 2).isUnderResearch);
        Assert.True(menu.researchNotAvailableText.activeSelf);

        // a tree not unlocked with XP
        StartResearch(8, 1);
        Assert.False(Research(8, 1).isUnderResearch);

        // a tree unlocked with XP
        StartResearch(7, 1);
        Assert.True(Research(7, 1).isUnderResearch);
        // Cancel clears isUnderResearch and shows researchStoppedText, and 18 s of running later
        // the research still has not completed.
        menu.OnClickCancelResearch();
        Assert.False(Research(7, 1).isUnderResearch);
        Assert.True(menu.researchStoppedText.activeSelf);
        UIVisibilityManager.instance.OnClickResearchButton();
        PlayerLoop.Run(18f);
        Assert.False(Research(7, 1).isResearched);
    }

    // The missile turret is sold once the homing research (its tree unlocked with XP) gets there; bought with the upgrade
    // points the battle starts with.
    [Fact]
    public void TheShopShowsTheMissileTurretOnceItsResearchIsBought()
    {
        ResearchMenuScript menu = OpenResearchMenu(0f, GameStats.UnlockableItem.ResearchTreeHoming);
        GameObject shop = UIVisibilityManager.instance.buildSubMenu1;
        GameObject entry = shop.transform.Find("TurretItems/MissileTurret").gameObject;

        // The shop holder is switched on only to look at the entry, then off again before the
        // research starts.
        shop.SetActive(true);
        Assert.False(entry.activeSelf);
        shop.SetActive(false);

        StartResearch(7, 1);
        menu.OnClickBuyResearch();
        // Buying the homing tree's first research sets homingMod to MissileTurret, so the entry is
        // active the next time the shop is shown.
        Assert.Equal(ResearchController.HomingMod.MissileTurret, ResearchController.instance.homingMod);
        shop.SetActive(true);
        Assert.True(entry.activeSelf);
    }

    [Fact]
    public void EngineResearchSpeedsUpThePlayersShips()
    {
        ResearchMenuScript menu = OpenResearchMenu(0f);
        // A corvette is placed 4 right and 2 up from the station and given a second of frames
        // before its Acceleration is read.
        GameObject ship = Object.Instantiate(Resources.Load<GameObject>("Objects/Player/PlayerCorvette"), GameUnitsScanner.instance.battlestation.transform.position + new Vector3(4, 2, 0), Quaternion.identity);
        PlayerLoop.Run(1f);
        Acceleration acceleration = ship.GetComponent<Acceleration>();
        // 1000 points pay for both engine researches, bought in order because slot 2 opens only
        // after slot 1.
        GameController.instance.localPlayerData.currentUpgradePoints = 1000;

        StartResearch(1, 1);
        menu.OnClickBuyResearch();
        StartResearch(1, 2);
        menu.OnClickBuyResearch();

        Assert.Equal(ResearchController.EngineMod.FusionDrive, ResearchController.instance.engineMod);
        // FusionDrive makes maxSpeed 1.2 × originalMaxSpeed on a ship already in the battle, so 10
        // becomes 12.
        Assert.Equal(acceleration.originalMaxSpeed * 1.2f, acceleration.maxSpeed, 3);
    }
}
