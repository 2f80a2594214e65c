/*
 * Fills the shared race-information panel on MapMenuUIController when MapPCInputController.Select
 * reports a click on this card. The card supplies its faction and three localization terms. The
 * picture follows the faction, and for the Player faction it follows the current difficulty.
 */
using I2.Loc;
using UnityEngine;

public class MapRaceCard : MonoBehaviour {
    
    public GameController.Faction faction;
    /// <summary>
    /// These strings are term keys handed to the panel's Localize components, not display text.
    /// </summary>
    [TermsPopup]
    public string weaponry;
    [TermsPopup]
    public string shortBio;
    [TermsPopup]
    public string longBio;
    private SpriteRenderer raceCardFrame;

    private void Awake()
    {
        // Requires a child named "Frame" that has a SpriteRenderer.
        raceCardFrame = transform.Find("Frame").GetComponent<SpriteRenderer>();
    }

    public void OnClickRaceCard()
    {
        MapMenuUIController.instance.raceInformationCharacter.sprite = SetRaceImage();
        MapMenuUIController.instance.raceInformationRaceText.text = faction.ToString();
        // The Player faction is shown as the literal "Human" rather than its enum name.
        if (faction == GameController.Faction.Player) { MapMenuUIController.instance.raceInformationRaceText.text = "Human"; }
        // Setting Term makes the Localize component show that term's text for the active language.
        MapMenuUIController.instance.raceInformationWeaponryText.GetComponent<Localize>().Term = weaponry;
        MapMenuUIController.instance.raceInformationShortBioText.GetComponent<Localize>().Term = shortBio;
        MapMenuUIController.instance.raceInformationLongBioText.GetComponent<Localize>().Term = longBio;
        MapMenuUIController.instance.raceInformationHolder.SetActive(true);
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
    }

    Sprite SetRaceImage()
    {
        // Any faction not listed here falls back to the Schillae image.
        if (faction == GameController.Faction.Schillae) { return MapMenuUIController.instance.schillaeRaceImage; }
        else if (faction == GameController.Faction.Trolgar) { return MapMenuUIController.instance.trolgarRaceImage; }
        else if (faction == GameController.Faction.Celestial) { return MapMenuUIController.instance.celestialRaceImage; }
        else if (faction == GameController.Faction.Wanderer) { return MapMenuUIController.instance.wandererRaceImage; }
        else if (faction == GameController.Faction.Unknown) { return MapMenuUIController.instance.unknownRaceImage; }
        else if (faction == GameController.Faction.Player) { return SetHumanImage(); }
        else { return MapMenuUIController.instance.schillaeRaceImage; }
    }

    Sprite SetHumanImage()
    {
        // Without a LevelData instance, or with a difficulty outside the four handled, the Normal
        // image is used.
        if (LevelData.instance != null) {
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy) { return MapMenuUIController.instance.humanDifficultyEasy; }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal) { return MapMenuUIController.instance.humanDifficultyNormal; }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard) { return MapMenuUIController.instance.humanDifficultyHard; }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend) { return MapMenuUIController.instance.humanDifficultyLegend; }
            else { return MapMenuUIController.instance.humanDifficultyNormal; }
        } else { return MapMenuUIController.instance.humanDifficultyNormal; }
    }
}
