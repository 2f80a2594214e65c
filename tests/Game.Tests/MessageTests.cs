using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J40: the battle's messages in the host's battle scene; the tutorial on its menu built here (the host's TutorialMenu has
// no texts yet).
public class MessageTests
{
    readonly int exceptions = Fixture.Exceptions;

    public MessageTests()
    {
        PlayerLoop.Reset();
    }

    // An object under parent; its components wake when its (inactive) root is activated, after the test set their fields.
    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    // The battle as a skirmish launch starts it: the main menu's skirmish button, then the skirmish menu's launch button.
    static void Skirmish()
    {
        Fixture.Boot();
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    static Text TypedText(string name, Transform parent, string term)
    {
        Text text = Obj(name, parent, typeof(Text), typeof(Localize), typeof(UITextTypeWriter)).GetComponent<Text>();
        text.GetComponent<Localize>().Term = term;
        return text;
    }

    [Fact]
    public void NotificationTypesItsLocalizedTextWhilePausedAndHidesOnOk()
    {
        Skirmish();
        NotificationInformation info = NotificationInformation.instance;
        UIVisibilityManager ui = UIVisibilityManager.instance;

        // a random event sets the terms and shows the notification button; the player clicks it
        info.SetNotificationInformationText("unlockNewItemsHere", "achievements");
        ui.notificationHolder.SetActive(true);
        ui.OnClickNotificationInformationButton();
        PlayerLoop.Step();

        Assert.Equal(0f, Time.timeScale);
        Assert.True(info.contentHolder.activeSelf);
        Assert.Equal("Achievements", info.notificationTitleText.text);
        Assert.StartsWith(info.notificationText.text, "Unlock new items here");
        Assert.InRange(info.notificationText.text.Length, 1, 5);

        info.OnClickOkButton();

        Assert.False(info.contentHolder.activeSelf);
        Assert.False(ui.notificationHolder.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // the next event's text is typed out in full, though the game stays paused
        info.SetNotificationInformationText("bonusAlreadyUnlocked", "achievements");
        ui.OnClickNotificationInformationButton();
        PlayerLoop.Run(1f);
        Assert.Equal("Bonus already unlocked", info.notificationText.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void TutorialAdvancesAStageOnOk()
    {
        GameObject tutorialMenu = Obj("TutorialMenu", null, typeof(TutorialController));
        Obj("TextBG", tutorialMenu.transform, typeof(Image));
        tutorialMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(440f, 300f);
        TutorialController tutorial = SceneTable.Fill(tutorialMenu.GetComponent<TutorialController>());
        tutorial.textObjects = new List<GameObject>();
        foreach (string term in new[] { "Easy", "Normal", "Hard" })
        {
            tutorial.textObjects.Add(TypedText("Text" + term, tutorialMenu.transform, term).gameObject);
            tutorial.textObjects[tutorial.textObjects.Count - 1].SetActive(term == "Easy");
        }
        tutorialMenu.SetActive(true);
        PlayerLoop.Run(1f);

        tutorial.OnClickOk();

        Assert.Equal(TutorialController.TutorialStage.Stage1, tutorial.tutorialStage);
        Assert.False(tutorial.textObjects[0].activeSelf);
        Assert.True(tutorial.textObjects[1].activeSelf);
        Assert.Equal("N", tutorial.textObjects[1].GetComponent<Text>().text);
        PlayerLoop.Run(1f);
        Assert.Equal("Normal", tutorial.textObjects[1].GetComponent<Text>().text);

        // Stage 2: the crew selection opens and the help screen folds away until the crew is picked
        tutorial.OnClickOk();
        PlayerLoop.Run(1f);

        Assert.Equal(TutorialController.TutorialStage.Stage2, tutorial.tutorialStage);
        Assert.True(tutorial.crewSelectionMenu.activeSelf);
        Assert.False(tutorial.okButton.activeSelf);
        Assert.True(tutorialMenu.GetComponent<RectTransform>().sizeDelta.x <= 20f);
        Assert.Equal(exceptions, Fixture.Exceptions);
    }

    [Fact]
    public void AttackOffScreenShowsItsMessageForFourSeconds()
    {
        Skirmish();
        GameObject message = SituationMessages.instance.battlestationUnderAttack;
        ShipUnit battlestation = GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        Camera.main.transform.position = battlestation.transform.position + new Vector3(0f, 0f, -10f);

        battlestation.SetSituationMessage();
        Assert.False(message.activeSelf);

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
