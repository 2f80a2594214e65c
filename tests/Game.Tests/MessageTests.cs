/*
 * Tests the battle's notification window, the tutorial stages and the off-screen attack message in
 * a skirmish or tutorial started on the host. Frames are run with PlayerLoop, and the checks cover
 * shown objects, texts and Time.timeScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The battle's messages and the tutorial, in the host's battle scene.
public class MessageTests
{
    readonly int exceptions = Fixture.Exceptions;

    public MessageTests()
    {
        // xUnit creates a new instance for every test, so this reset runs before each one.
        PlayerLoop.Reset();
    }

    [Fact]
    public void NotificationTypesItsLocalizedTextWhilePausedAndHidesOnOk()
    {
        Fixture.StartSkirmish();
        NotificationInformation info = NotificationInformation.instance;
        UIVisibilityManager ui = UIVisibilityManager.instance;

        // a random event sets the terms and shows the notification button; the player clicks it
        info.SetNotificationInformationText("unlockNewItemsHere", "achievements");
        ui.notificationHolder.SetActive(true);
        ui.OnClickNotificationInformationButton();
        // After one frame the game is paused and typing has begun. Assert.StartsWith takes the
        // expected start first, so the typed text must be a prefix of the full sentence, 1 to 5
        // characters long.
        PlayerLoop.Step();

        Assert.Equal(0f, Time.timeScale);
        Assert.True(info.contentHolder.activeSelf);
        Assert.Equal("Achievements", info.notificationTitleText.text);
        Assert.StartsWith(info.notificationText.text, "Unlock new items here");
        Assert.InRange(info.notificationText.text.Length, 1, 5);

        // OK hides the content and the holder and sets timeScale back to 1.
        info.OnClickOkButton();

        Assert.False(info.contentHolder.activeSelf);
        Assert.False(ui.notificationHolder.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // the next event's text is typed out in full, though the game stays paused
        info.SetNotificationInformationText("bonusAlreadyUnlocked", "achievements");
        ui.OnClickNotificationInformationButton();
        // One second of frames types the whole text even though timeScale stays 0.
        PlayerLoop.Run(1f);
        Assert.Equal("Bonus already unlocked", info.notificationText.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void TutorialAdvancesAStageOnOk()
    {
        Fixture.Boot();
        HostGame.Call("MainMenuUI.OnClickTutorialButton");
        HostGame.Settle();
        TutorialController tutorial = TutorialController.instance;
        Assert.True(tutorial.gameObject.activeInHierarchy);

        // The first OK hides textObjects[0] and shows textObjects[1].
        tutorial.OnClickOk();

        Assert.Equal(TutorialController.TutorialStage.Stage1, tutorial.tutorialStage);
        Assert.False(tutorial.textObjects[0].activeSelf);
        Assert.True(tutorial.textObjects[1].activeSelf);

        // Stage 2: the crew selection opens and the help screen folds away until the crew is picked
        tutorial.OnClickOk();
        PlayerLoop.Run(1f);

        Assert.Equal(TutorialController.TutorialStage.Stage2, tutorial.tutorialStage);
        Assert.True(tutorial.crewSelectionMenu.activeSelf);
        // While the crew selection is open, the OK button is hidden.
        Assert.False(tutorial.okButton.activeSelf);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AttackOffScreenShowsItsMessageForFourSeconds()
    {
        Fixture.StartSkirmish();
        GameObject message = SituationMessages.instance.battlestationUnderAttack;
        ShipUnit battlestation = GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        // The camera is placed on the station, 10 units back on z, so the station is on screen and
        // no message appears.
        Camera.main.transform.position = battlestation.transform.position + new Vector3(0f, 0f, -10f);

        battlestation.SetSituationMessage();
        Assert.False(message.activeSelf);

        // After moving 50 units along x, the station is off screen, so the message shows. It is
        // still active at 3.9 s and gone by 4.1 s.
        Camera.main.transform.position += new Vector3(50f, 0f, 0f);
        battlestation.SetSituationMessage();
        Assert.True(message.activeSelf);
        PlayerLoop.Run(3.9f);
        Assert.True(message.activeSelf);
        PlayerLoop.Run(0.2f);
        Assert.False(message.activeSelf);
        Assert.Equal(0, Fixture.Exceptions);
    }
}
