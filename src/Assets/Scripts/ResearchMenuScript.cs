/*
 * Runs a research menu where the player picks an ability slot from several research trees, starts
 * a timed countdown on it, cancels it, or spends upgrade points to finish it at once.
 * OnClickAbilityInTree selects a slot and computes its full research time and slider ratio.
 * OnClickStartResearch then flags that object, and Update counts down once per second until
 * ResearchCompleted marks it researched. Completion runs SetResearchTreeAbilitySettings, which
 * unlocks the next slot in the same tree and recolors every slot from its ResearchObject flags.
 * The shared state is selectedResearchObject (what the panel shows and acts on), objectInResearch
 * (what the countdown belongs to) and researchingNewAbility, which freezes the time and ratio
 * while a countdown runs. A clone of the shown object sits under underResearchButton as its icon,
 * and the scroll methods shift the tree strip sideways.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ResearchMenuScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach the menu through ResearchMenuScript.instance; if more
    /// than one menu wakes, the last one wins.
    /// </summary>
    public static ResearchMenuScript instance;

    //Researchments
    public float researchTree1TimeFactor;
    /// <summary>
    /// These per-tree factors, like the one above, scale the base tier times for slots whose parent
    /// is named ResearchTree1 to ResearchTree10. SetResearchTreeTimeFactor reads a factor left at 0
    /// as 1.
    /// </summary>
    public float researchTree2TimeFactor;
    public float researchTree3TimeFactor;
    public float researchTree4TimeFactor;
    public float researchTree5TimeFactor;
    public float researchTree6TimeFactor;
    public float researchTree7TimeFactor;
    public float researchTree8TimeFactor;
    public float researchTree9TimeFactor;
    public float researchTree10TimeFactor;

    /// <summary>
    /// Holds at most one child, the clone made by SetIconUnderResearch; every caller destroys the
    /// old child before adding a new one.
    /// </summary>
    public GameObject underResearchButton;
    public GameObject abilityBarArrowIndicators;
    public GameObject startResearchButton;
    public GameObject cancelResearchButton;
    public Button startResearch;
    public Button cancelResearch;

    /// <summary>
    /// Only its color shows whether buying is possible; OnClickBuyResearch checks the points again
    /// itself.
    /// </summary>
    public Button buyResearchButton;

    /// <summary>
    /// researchUISlider is kept in step with researchSlider, except that ResearchCompleted sets
    /// only researchUISlider to 1.
    /// </summary>
    public Slider researchSlider;
    public Slider researchUISlider;

    public GameObject researchCompletedUIIcon;

    /// <summary>
    /// Every state change in this class sets all five status texts, so exactly one of them ends up
    /// active.
    /// </summary>
    public GameObject researchStoppedText;
    public GameObject researchStartedText;
    public GameObject researchCompletedText;
    public GameObject researchAvailableText;
    public GameObject researchNotAvailableText;

    public Text timeLeftText;
    public Text abilityTitle;
    public Text abilityDescription;
    public Text buyResearchText;

    public GameObject affectsAlly;
    public GameObject affectsEnemy;
    public Text range;
    public Text effectDuration;
    public Text hullDamage;
    public Text shieldDamage;

    public GameObject researchTrees;

    /// <summary>
    /// Slot colors tint the slot's own Image and icon colors tint the Image on the icon grandchild.
    /// In SetResearchTreeAbilitySettings the under-research pair overrides the others.
    /// </summary>
    public Color slotAvailableForResearch;
    public Color slotNotAvailableForResearch;
    public Color slotHasBeenResearched;
    public Color slotIsUnderResearch;
    public Color iconAvailableForResearch;
    public Color iconNotAvailableForResearch;
    public Color iconHasBeenResearched;
    public Color iconUnderResearch;
    public Color equipButtonActive;
    public Color equipButtonInActive;
    public Color startResearchButtonActive;
    public Color startResearchButtonInActive;
    public Color cancelResearchButtonActive;
    public Color cancelResearchButtonInActive;

    //For equiped ability in UI
    GameObject selectedResearchObject;
    /// <summary>
    /// objectInResearch is the tree object whose countdown runs. It stays set after a cancel, while
    /// selectedResearchObject is cleared.
    /// </summary>
    GameObject objectInResearch;
    Localize selectedAbilityLocalized;
    public GameObject researchItems;

    //Local data for ability functions stuff
    public float researchTimeLeft;
    /// <summary>
    /// Reciprocal of the full research time, so remaining time times this ratio gives the fraction
    /// still left; e.g. 160 s full and 40 s left gives 0.25, which the slider shows as 0.75.
    /// </summary>
    float sliderRatio;
    /// <summary>
    /// While true, SetResearchTime and SetResearchSliderRatio do nothing, so browsing other slots
    /// cannot reset a running countdown.
    /// </summary>
    bool researchingNewAbility;
    /// <summary>
    /// Seconds between countdown ticks; Start sets it to 1, and each tick subtracts the same amount
    /// from researchTimeLeft.
    /// </summary>
    float uiUpdateTime;
    float nextUIUpdate;
    /// <summary>
    /// Upgrade points needed to finish at once: half the remaining seconds, truncated in
    /// UpdateResearchValue.
    /// </summary>
    int buyResearchValue;

    RectTransform researchTreesRectTransform;


    private void Awake()
    {
        instance = this;
        // Reading gameObject from the Find result throws if no child named ResearchItems exists.
        researchItems = transform.Find("ResearchItems").gameObject;
        researchTreesRectTransform = researchTrees.GetComponent<RectTransform>();
    }

    void Start()
    {
        // The order matters: each tree's first slot is made available before the tree pass, so the
        // first coloring and the unlocking of later slots already see it.
        uiUpdateTime = 1.0f;
        SetFirstTreeAbilitiesToAvailableForResearch();
        SetResearchTreeAbilitySettings();
        SetStartResearchButtonColors();
        SetBuyResearchButtonColors();

    }


    void Update()
    {

        // Time.time is scaled time, so the countdown halts while the time scale is zero.
        if (researchingNewAbility && objectInResearch != null)
        {
            if (Time.time > nextUIUpdate)
            {
                // Each tick subtracts a whole interval rather than the elapsed frame time. A tick
                // fires on the first frame past nextUIUpdate, so over many ticks they run slightly
                // behind real seconds.
                researchTimeLeft -= uiUpdateTime;
                if (researchTimeLeft < 0)
                {
                    researchTimeLeft = 0;
                }
                timeLeftText.text = researchTimeLeft.ToString();
                // With 220 s full (ratio 1/220) and 55 s left, the slider reads 1 - 0.25 = 0.75.
                researchSlider.value = 1.0f - (researchTimeLeft * sliderRatio);
                researchUISlider.value = researchSlider.value;

                // The buy cost drops with each tick, and the buy button color is checked again
                // against the current points.
                UpdateResearchValue();

                nextUIUpdate = Time.time + uiUpdateTime;
            }
        }

        // Checked every frame, not only on ticks, so a countdown that reaches zero, or is restored
        // at zero, completes on the next frame.
        if (researchingNewAbility && researchTimeLeft <= 0 && objectInResearch != null)
        {
            ResearchCompleted();
        }

    }

    /// <summary>
    /// Only flips flags and UI. It relies on OnClickAbilityInTree having already set
    /// researchTimeLeft and sliderRatio for the selection, so starting reuses whatever time was
    /// last computed.
    /// </summary>
    public void OnClickStartResearch()
    {
        if (selectedResearchObject == null)
        {
            return;
        }

        // Clears the flag of any previous object before the eligibility check, so at most one tree
        // object carries isUnderResearch.
        if (objectInResearch != null)
        {
            objectInResearch.GetComponent<ResearchObject>().isUnderResearch = false;
            objectInResearch = null;
        }

        // Only objects that are available and not yet researched can start; anything else plays
        // the error sound.
        if (selectedResearchObject.GetComponent<ResearchObject>().isAvailableForResearch && !selectedResearchObject.GetComponent<ResearchObject>().isResearched)
        {

            // Destroy is deferred to the end of the frame, so the new icon is reached through the
            // returned reference, not through GetChild(0).
            if (underResearchButton.transform.childCount > 0)
            {
                Destroy(underResearchButton.transform.GetChild(0).gameObject);
            }

            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

            objectInResearch = selectedResearchObject;
            selectedResearchObject.GetComponent<ResearchObject>().isUnderResearch = true;
            researchingNewAbility = true;

            GameObject underResearchAbilityObj = SetIconUnderResearch(selectedResearchObject);
            underResearchAbilityObj.transform.GetChild(0).GetComponent<Image>().color = iconUnderResearch;

            researchStartedText.SetActive(true);
            researchStoppedText.SetActive(false);
            researchCompletedText.SetActive(false);
            researchAvailableText.SetActive(false);
            researchNotAvailableText.SetActive(false);
            researchCompletedUIIcon.SetActive(false);

            startResearchButton.gameObject.SetActive(false);
            cancelResearch.gameObject.SetActive(true);

            SetCancelResearchButtonColors();
            SetBuyResearchButtonColors();
            // Recolors the tree so the started slot shows the under-research colors.
            SetResearchTreeAbilitySettings();
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
        }

        // At tutorial Stage31 this click advances one stage, whether or not research actually
        // started.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage31)
        {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }

    /// <summary>
    /// Puts a given tree object straight into research without a tree click, using the remaining
    /// time stored on the ResearchObject of its icon clone.
    /// </summary>
    public void SetResearchObjectUnderResearch(GameObject researchObj)
    {
        if (underResearchButton.transform.childCount > 0)
        {
            Destroy(underResearchButton.transform.GetChild(0).gameObject);
        }

        GameObject underResearchAbility = SetIconUnderResearch(researchObj);
        underResearchAbility.transform.GetChild(0).GetComponent<Image>().color = iconUnderResearch;
        selectedResearchObject = researchObj;
        objectInResearch = selectedResearchObject;
        // The order matters: when no countdown is running yet, time and ratio come from the full
        // tier time, and researchTimeLeft is then overwritten with the stored remainder. E.g. a
        // 300 s full time with 75 s stored gives a slider of 0.75.
        SetResearchTime(researchObj.transform.parent.gameObject);
        SetResearchSliderRatio();
        researchTimeLeft = underResearchAbility.GetComponent<ResearchObject>().researchTimeLeft;
        researchingNewAbility = true;

        researchStartedText.SetActive(true);
        researchStoppedText.SetActive(false);
        researchCompletedText.SetActive(false);
        researchAvailableText.SetActive(false);
        researchNotAvailableText.SetActive(false);
        researchCompletedUIIcon.SetActive(false);

        startResearchButton.gameObject.SetActive(false);
        cancelResearch.gameObject.SetActive(true);

        SetCancelResearchButtonColors();
        SetBuyResearchButtonColors();

        timeLeftText.text = researchTimeLeft.ToString();
        researchSlider.value = 1.0f - (researchTimeLeft * sliderRatio);
        researchUISlider.value = researchSlider.value;

        UpdateResearchValue();
    }

    /// <summary>
    /// Only plays the click sound when no countdown runs. Otherwise it clears only the object's
    /// flag and keeps objectInResearch pointing at the cancelled object.
    /// </summary>
    public void OnClickCancelResearch()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        if (researchingNewAbility)
        {
            researchingNewAbility = false;

            objectInResearch.GetComponent<ResearchObject>().isUnderResearch = false;

            if (underResearchButton.transform.childCount > 0)
            {
                Destroy(underResearchButton.transform.GetChild(0).gameObject);
            }

            timeLeftText.text = 0.ToString();
            researchSlider.value = 0;
            researchUISlider.value = 0;

            researchStoppedText.SetActive(true);
            researchStartedText.SetActive(false);
            researchCompletedText.SetActive(false);
            researchAvailableText.SetActive(false);
            researchNotAvailableText.SetActive(false);
            researchCompletedUIIcon.SetActive(false);

            SetCancelResearchButtonColors();

            startResearchButton.gameObject.SetActive(true);
            cancelResearch.gameObject.SetActive(false);

            // With the selection cleared, the start and buy colors turn inactive and both buttons
            // ignore clicks until a slot is clicked again.
            selectedResearchObject = null;
            SetBuyResearchButtonColors();
            SetResearchTreeAbilitySettings();
        }
    }

    /// <summary>
    /// Buying works only for the selection whose countdown is running, and only when the player has
    /// at least buyResearchValue points.
    /// </summary>
    public void OnClickBuyResearch()
    {
        if (selectedResearchObject == null)
        {
            return;
        }

        if (selectedResearchObject.GetComponent<ResearchObject>().isResearched)
        {
            return;
        }

        if (selectedResearchObject == objectInResearch)
        {
            // E.g. 75 s left makes buyResearchValue 37: with 36 points this errors, and with 40 it
            // leaves 3.
            if (GameController.instance.localPlayerData.currentUpgradePoints < buyResearchValue)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
                return;
            }

            GameController.instance.localPlayerData.currentUpgradePoints = GameController.instance.localPlayerData.currentUpgradePoints - buyResearchValue;
            // Refreshes the resource display right after the deduction.
            GameController.instance.ImmediateResourceTextUpdate();

            if (underResearchButton.transform.childCount > 0)
            {
                Destroy(underResearchButton.transform.GetChild(0).gameObject);
            }

            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

            objectInResearch = selectedResearchObject;
            GameObject underResearchAbilityObj = SetIconUnderResearch(selectedResearchObject);

            researchStartedText.SetActive(false);
            researchStoppedText.SetActive(false);
            researchCompletedText.SetActive(true);
            researchAvailableText.SetActive(false);
            researchNotAvailableText.SetActive(false);
            researchCompletedUIIcon.SetActive(false);

            startResearchButton.gameObject.SetActive(false);
            cancelResearch.gameObject.SetActive(false);

            // ResearchCompleted then marks the object, clears researchingNewAbility and runs the
            // completion effects, as if the countdown had run out.
            ResearchCompleted();
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
        }
    }

    /// <summary>
    /// Called from Update when time runs out and from OnClickBuyResearch; it needs objectInResearch
    /// to be set.
    /// </summary>
    public void ResearchCompleted()
    {
        objectInResearch.GetComponent<ResearchObject>().isResearched = true;
        // The tree refresh also unlocks the next slot in the same tree through
        // SetNextAvailableAbilityForResearchInTree.
        SetResearchTreeAbilitySettings();
        researchingNewAbility = false;

        researchCompletedText.SetActive(true);
        researchStartedText.SetActive(false);
        researchStoppedText.SetActive(false);
        researchAvailableText.SetActive(false);
        researchNotAvailableText.SetActive(false);

        SetResearchTreeAbilitySettings();

        cancelResearch.gameObject.SetActive(false);
        startResearchButton.gameObject.SetActive(true);

        // Only the UI slider is forced to 1 here; researchSlider keeps its last tick value.
        researchUISlider.value = 1;
        researchCompletedUIIcon.SetActive(true);

        //To show Completion message if you are playing
        if (!UIVisibilityManager.instance.researchMenuItems.activeSelf)
        {
            // While the research menu items are hidden, completion also shows a window over a
            // darkening panel and pauses the game.
            UIVisibilityManager.instance.researchCompletedWindow.SetActive(true);
            UIVisibilityManager.instance.SetDarkeningPanel();
            PauseScript.instance.GuaranteedPause();
        }

        // OnCompletion runs after the flags and tree colors are updated, so it sees the object
        // already marked researched.
        objectInResearch.GetComponent<ResearchObject>().OnCompletion();
        SetStartResearchButtonColors();
        SetBuyResearchButtonColors();
        SetCancelResearchButtonColors();
    }

    /// <summary>
    /// abilitySlot is the slot. Its first child is the ResearchObject, and the slot's parent is the
    /// tree.
    /// </summary>
    public void OnClickAbilityInTree(GameObject abilitySlot)
    {
        selectedResearchObject = abilitySlot.transform.GetChild(0).gameObject;
        // With no countdown running, the icon under the button previews the clicked object; during
        // research it keeps showing the one in progress.
        if (!researchingNewAbility)
        {
            if (underResearchButton.transform.childCount > 0)
            {
                Destroy(underResearchButton.transform.GetChild(0).gameObject);
            }

            GameObject underResearchAbilityObj = SetIconUnderResearch(selectedResearchObject);
            underResearchAbilityObj.transform.GetChild(0).GetComponent<Image>().color = iconUnderResearch;
        }

        abilityTitle.text = LocalizationManager.GetTermTranslation(selectedResearchObject.GetComponent<LocalizeTermHolder>()._Title);
        abilityDescription.text = LocalizationManager.GetTermTranslation((selectedResearchObject.GetComponent<LocalizeTermHolder>()._Term));

        // Both calls do nothing during research, so browsing leaves the countdown time and ratio
        // untouched.
        SetResearchTime(abilitySlot);
        SetResearchSliderRatio();

        // A tree whose PermanenceItem sibling is not unlocked blocks all of its slots. The locked
        // text replaces the description, and the selection is cleared so start and buy ignore
        // clicks.
        if (abilitySlot.transform.parent.Find("PermanenceItem") != null && !abilitySlot.transform.parent.Find("PermanenceItem").GetComponent<PermanenceItem>().isUnlocked)
        {
            abilityDescription.text = LocalizationManager.GetTermTranslation("itemLocked");
            startResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
            if (!researchingNewAbility)
            {
                researchStoppedText.SetActive(false);
                researchStartedText.SetActive(false);
                researchCompletedText.SetActive(false);
                researchNotAvailableText.SetActive(true);
                researchCompletedUIIcon.SetActive(false);
                researchAvailableText.SetActive(false);
            }

            selectedResearchObject = null;
            return;
        }

        SetStartResearchButtonColors();
        SetBuyResearchButtonColors();

        // Status texts and sliders change only when no countdown runs. The three branches are
        // startable (empty sliders), already researched (full sliders) and not yet unlocked (empty
        // sliders).
        if (selectedResearchObject.GetComponent<ResearchObject>().isAvailableForResearch && !researchingNewAbility && !selectedResearchObject.GetComponent<ResearchObject>().isResearched)
        {
            researchStoppedText.SetActive(false);
            researchStartedText.SetActive(false);
            researchCompletedText.SetActive(false);
            researchNotAvailableText.SetActive(false);
            researchCompletedUIIcon.SetActive(false);
            researchAvailableText.SetActive(true);
            researchSlider.value = 0;
            researchUISlider.value = 0;
        }
        else if (selectedResearchObject.GetComponent<ResearchObject>().isResearched && !researchingNewAbility)
        {
            researchStoppedText.SetActive(false);
            researchStartedText.SetActive(false);
            researchNotAvailableText.SetActive(false);
            researchAvailableText.SetActive(false);
            researchCompletedText.SetActive(true);
            researchCompletedUIIcon.SetActive(true);
            researchSlider.value = 1;
            researchUISlider.value = 1;
        }
        else if (!selectedResearchObject.GetComponent<ResearchObject>().isAvailableForResearch && !researchingNewAbility)
        {
            researchStoppedText.SetActive(false);
            researchStartedText.SetActive(false);
            researchAvailableText.SetActive(false);
            researchCompletedText.SetActive(false);
            researchCompletedUIIcon.SetActive(false);
            researchNotAvailableText.SetActive(true);
            researchSlider.value = 0;
            researchUISlider.value = 0;
        }

        // At tutorial Stage30 the stage advances for any clicked slot that passed the lock check
        // above.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage30)
        {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }

    /// <summary>
    /// Shows the title and description of the icon under the button without changing the selection
    /// or the research state.
    /// </summary>
    public void OnClickUnderResearchButton()
    {
        if (underResearchButton.transform.childCount > 0)
        {
            abilityTitle.text = LocalizationManager.GetTermTranslation(underResearchButton.transform.GetChild(0).GetComponent<LocalizeTermHolder>()._Title);
            abilityDescription.text = LocalizationManager.GetTermTranslation((underResearchButton.transform.GetChild(0).GetComponent<LocalizeTermHolder>()._Term));
            SetStartResearchButtonColors();
        }
    }

    public void OnClickScrollForwardButton()
    {
        ScrollTreeForward();
    }

    public void OnClickScrollBackwardButton()
    {
        ScrollTreeBackward();
    }

    //Set small icon under Current Ability
    public GameObject SetIconUnderResearch(GameObject researchObj)
    {
        // The clone is parented with worldPositionStays false so it takes the button's local
        // layout. It is flagged doNotSave, unlike the tree object it copies, and it is returned so
        // callers can recolor its icon.
        GameObject underResearchAbility = Instantiate(researchObj) as GameObject;
        underResearchAbility.transform.SetParent(underResearchButton.transform, false);
        underResearchAbility.GetComponent<ResearchObject>().doNotSave = true;

        return underResearchAbility;
    }

    /// <summary>
    /// Base seconds come from the slot's name: Ability1 160, Ability2 220, Ability3 300, Ability4
    /// 440, anything else 120 with a log line. The base is scaled by the tree factor and by 1 minus
    /// researchBonus; e.g. Ability2 with factor 1.5 and a 0.2 bonus gives 220 * 1.5 * 0.8 = 264 s
    /// and a buy cost of 132.
    /// </summary>
    public void SetResearchTime(GameObject abilitySlot)
    {
        // Skipped during research so the running countdown is not overwritten.
        if (!researchingNewAbility)
        {
            if (abilitySlot.name == "Ability1")
            {
                researchTimeLeft = 160 * SetResearchTreeTimeFactor(abilitySlot) * (1 - GameController.instance.localPlayerData.researchBonus);
            }
            else if (abilitySlot.name == "Ability2")
            {
                researchTimeLeft = 220 * SetResearchTreeTimeFactor(abilitySlot) * (1 - GameController.instance.localPlayerData.researchBonus);
            }
            else if (abilitySlot.name == "Ability3")
            {
                researchTimeLeft = 300 * SetResearchTreeTimeFactor(abilitySlot) * (1 - GameController.instance.localPlayerData.researchBonus);
            }
            else if (abilitySlot.name == "Ability4")
            {
                researchTimeLeft = 440 * SetResearchTreeTimeFactor(abilitySlot) * (1 - GameController.instance.localPlayerData.researchBonus);
            }
            else
            {
                researchTimeLeft = 120 * SetResearchTreeTimeFactor(abilitySlot) * (1 - GameController.instance.localPlayerData.researchBonus);
                print("No such tier in ability trees for setting time (SetResearchTime)");
            }

            timeLeftText.text = researchTimeLeft.ToString();
            UpdateResearchValue();
        }
    }

    public void UpdateResearchValue()
    {
        // The cast truncates: 75 s gives 37, and 1.9 s gives 0.
        buyResearchValue = (int)(researchTimeLeft / 2);
        buyResearchText.text = buyResearchValue.ToString();
        SetBuyResearchButtonColors();
    }

    public void SetResearchSliderRatio()
    {
        if (!researchingNewAbility)
        {
            // Must follow SetResearchTime so the ratio matches the full time. It stays fixed
            // during research so the slider keeps one scale.
            sliderRatio = 1 / researchTimeLeft;
        }
    }

    /// <summary>
    /// Picks the factor by the slot's parent name, ResearchTree1 to ResearchTree10; a slot with no
    /// parent or any other parent gets 1.
    /// </summary>
    float SetResearchTreeTimeFactor(GameObject abilitySlot)
    {
        float researchTreeTimeFactor = 1;
        if (abilitySlot.transform.parent != null)
        {
            if (abilitySlot.transform.parent.name == "ResearchTree1")
            {
                researchTreeTimeFactor = researchTree1TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree2")
            {
                researchTreeTimeFactor = researchTree2TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree3")
            {
                researchTreeTimeFactor = researchTree3TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree4")
            {
                researchTreeTimeFactor = researchTree4TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree5")
            {
                researchTreeTimeFactor = researchTree5TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree6")
            {
                researchTreeTimeFactor = researchTree6TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree7")
            {
                researchTreeTimeFactor = researchTree7TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree8")
            {
                researchTreeTimeFactor = researchTree8TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree9")
            {
                researchTreeTimeFactor = researchTree9TimeFactor;
            }
            else if (abilitySlot.transform.parent.name == "ResearchTree10")
            {
                researchTreeTimeFactor = researchTree10TimeFactor;
            }
            else
            {
                researchTreeTimeFactor = 1.0f; //So that "PermanenceItem" does not have same research time as abilities in trees
            }
        }

        // A factor left at 0 in the inspector would make every time zero, so 0 is read as 1.
        if (researchTreeTimeFactor == 0)
        {
            researchTreeTimeFactor = 1;
        }

        return researchTreeTimeFactor;
    }

    /// <summary>
    /// Re-selects the slot holding objectInResearch as if it were clicked, so the panel shows the
    /// research in progress.
    /// </summary>
    public void SetObjectInResearchInFocus()
    {
        //Dont do anything if there is not yet an object in research
        if (objectInResearch == null)
        {
            return;
        }

        for (int j = 0; j < researchTrees.transform.childCount; j++)
        {
            for (int i = 0; i < researchTrees.transform.GetChild(j).childCount; i++)
            {
                //Search for other children than ResearchObjects
                if (researchTrees.transform.GetChild(j).name == "PermanenceItem")
                {
                    continue;
                }

                // Compares against the tree object itself, not the icon clone. A GameObject has
                // one parent, so at most one slot matches.
                if (researchTrees.transform.GetChild(j).GetChild(i).childCount > 0 && researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).gameObject == objectInResearch)
                {
                    OnClickAbilityInTree(researchTrees.transform.GetChild(j).GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// For each tree, unlocks slots first and then colors each one: researched, else available,
    /// else locked, with under research overriding all three.
    /// </summary>
    public void SetResearchTreeAbilitySettings()
    {
        for (int j = 0; j < researchTrees.transform.childCount; j++)
        {
            // Unlocking runs before coloring, so a slot unlocked in this pass is already colored
            // as available.
            SetNextAvailableAbilityForResearchInTree(researchTrees.transform.GetChild(j).gameObject);

            for (int i = 0; i < researchTrees.transform.GetChild(j).childCount; i++)
            {
                //Search for other children than ResearchObjects
                if (researchTrees.transform.GetChild(j).name == "PermanenceItem")
                {
                    continue;
                }

                // The ResearchObject needs a first child with an Image, which is its icon.
                if (researchTrees.transform.GetChild(j).GetChild(i).childCount > 0 && researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetComponent<ResearchObject>() != null)
                {
                    if (researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetComponent<ResearchObject>().isResearched)
                    {
                        researchTrees.transform.GetChild(j).GetChild(i).GetComponent<Image>().color = slotHasBeenResearched;
                        researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>().color = iconHasBeenResearched;
                    }
                    else if (researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetComponent<ResearchObject>().isAvailableForResearch)
                    {
                        researchTrees.transform.GetChild(j).GetChild(i).GetComponent<Image>().color = slotAvailableForResearch;
                        researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>().color = iconAvailableForResearch;
                    }
                    else if (!researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetComponent<ResearchObject>().isAvailableForResearch)
                    {
                        researchTrees.transform.GetChild(j).GetChild(i).GetComponent<Image>().color = slotNotAvailableForResearch;
                        researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>().color = iconNotAvailableForResearch;
                    }

                    //Overrides coloring
                    if (researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetComponent<ResearchObject>().isUnderResearch)
                    {
                        researchTrees.transform.GetChild(j).GetChild(i).GetComponent<Image>().color = slotIsUnderResearch;
                        researchTrees.transform.GetChild(j).GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>().color = iconUnderResearch;
                    }
                }
            }
        }
    }

    /// <summary>
    /// In child order, unlocks the slot right after each researched one. E.g. with Ability1
    /// researched, Ability2 becomes available, and Ability3 waits until Ability2 is researched. It
    /// only ever sets availability to true.
    /// </summary>
    public void SetNextAvailableAbilityForResearchInTree(GameObject researchTree)
    {
        for (int i = 0; i < researchTree.transform.childCount; i++)
        {
            // Reads each child's first child before the name check, so every child, the
            // PermanenceItem included, needs at least one child.
            if (researchTree.transform.GetChild(i).GetChild(0).transform.childCount > 0)
            {
                //Ignore the side PermanenceItem that comes with the ResearchTree
                if (researchTree.transform.GetChild(i).name == "PermanenceItem")
                {
                    continue;
                }

                // The index guard keeps the last child from looking past the end.
                if (researchTree.transform.GetChild(i).GetChild(0).GetComponent<ResearchObject>().isResearched && i < (researchTree.transform.childCount - 1))
                {
                    //Ignore the side PermanenceItem that comes with the ResearchTree
                    if (researchTree.transform.GetChild(i + 1).name == "PermanenceItem")
                    {
                        // A PermanenceItem that follows a researched slot is never unlocked here.
                        continue;
                    }

                    //Only set answer for one object ahead since that is only next object available for research
                    researchTree.transform.GetChild(i + 1).GetChild(0).GetComponent<ResearchObject>().isAvailableForResearch = true;
                }
            }
        }
    }

    //Only needed to run once
    void SetFirstTreeAbilitiesToAvailableForResearch()
    {
        // Marks the ResearchObject in each tree's first slot as available, skipping trees whose
        // first slot is empty.
        for (int i = 0; i < researchTrees.transform.childCount; i++)
        {
            if (researchTrees.transform.GetChild(i).GetChild(0).transform.childCount > 0)
            {
                researchTrees.transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<ResearchObject>().isAvailableForResearch = true;
            }
        }
    }

    /// <summary>
    /// Colored active only for a selection that is available and not yet researched, matching the
    /// check in OnClickStartResearch.
    /// </summary>
    void SetStartResearchButtonColors()
    {
        if (selectedResearchObject == null)
        {
            startResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
            return;
        }

        if (selectedResearchObject.GetComponent<ResearchObject>().isAvailableForResearch && !selectedResearchObject.GetComponent<ResearchObject>().isResearched)
        {
            startResearchButton.GetComponent<Image>().color = startResearchButtonActive;
        }
        else
        {
            startResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
        }
    }

    /// <summary>
    /// Reuses the start button colors. Active only when the selection is the object in research,
    /// not yet researched, and the player has at least buyResearchValue points.
    /// </summary>
    void SetBuyResearchButtonColors()
    {
        if (selectedResearchObject == null)
        {
            buyResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
            return;
        }

        if (selectedResearchObject.GetComponent<ResearchObject>().isResearched)
        {
            buyResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
            return;
        }

        if (selectedResearchObject == objectInResearch)
        {
            if (GameController.instance.localPlayerData.currentUpgradePoints >= buyResearchValue)
            {
                buyResearchButton.GetComponent<Image>().color = startResearchButtonActive;
            }
            else
            {
                buyResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
            }
        }
        else
        {
            buyResearchButton.GetComponent<Image>().color = startResearchButtonInActive;
        }
    }

    /// <summary>
    /// Active color only while a countdown runs.
    /// </summary>
    void SetCancelResearchButtonColors()
    {
        if (researchingNewAbility)
        {
            cancelResearchButton.GetComponent<Image>().color = cancelResearchButtonActive;
        }
        else
        {
            cancelResearchButton.GetComponent<Image>().color = cancelResearchButtonInActive;
        }
    }

    void ActivateAbilityBarArrowIndicators()
    {
        abilityBarArrowIndicators.SetActive(true);
    }

    /// <summary>
    /// Moves the tree strip 136 units left in world space, clamped so its world x is never below 0.
    /// </summary>
    void ScrollTreeForward()
    {
        Vector3 newForwardPosition = researchTreesRectTransform.position;
        newForwardPosition.x = newForwardPosition.x - 136;
        if (newForwardPosition.x < 0)
        {
            newForwardPosition.x = 0;
        }
        researchTreesRectTransform.position = newForwardPosition;

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    void ScrollTreeBackward() //do not allow scrolling further back than the beginning position. So a max of 5
    {
        Vector3 newBackwardPosition = researchTreesRectTransform.position;
        newBackwardPosition.x = newBackwardPosition.x + 136;

        // Moves only while the local x is below -5, so the 136-unit steps stop once the strip is
        // back near its start.
        if (researchTreesRectTransform.localPosition.x < -5)
        {
            researchTreesRectTransform.position = newBackwardPosition;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Jumps the strip to world x -900, then ScrollResearchTree slides it back to its start.
    /// </summary>
    public void AutoScrollTree()
    {
        //Set position at start of scrolling
        Vector3 startScrollPos = new Vector3(-900, researchTreesRectTransform.position.y, researchTreesRectTransform.position.z);
        researchTreesRectTransform.position = startScrollPos;

        //Autoscroll
        StartCoroutine(ScrollResearchTree());
    }

    IEnumerator ScrollResearchTree()
    {
        // Waits until the end of the current frame before the first move.
        yield return new WaitForEndOfFrame();

        // Moves right at 3000 units per second of unscaled time until the local x reaches -5 or
        // more; with 0.02 s frames that is 60 units a step. The realtime waits let it run while
        // the time scale is zero.
        while (researchTreesRectTransform.localPosition.x < -5)
        {
            //Get current position
            var newPos = researchTreesRectTransform.position;

            //Round up to 0.013 seconds waiting in case deltatime is 1 frame or 0
            float timeToWait = Time.unscaledDeltaTime;
            if (timeToWait == 0)
            {
                timeToWait = 0.013f;
            }

            //Modify
            newPos.x += 3000 * timeToWait;

            //Set position
            researchTreesRectTransform.position = newPos;

            //Loop after waiting
            yield return new WaitForSecondsRealtime(timeToWait);
        }
        yield return true;
    }

}
