// The menu scenes.
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void BuildMainMenu()
    {
        MusicManagerObject();
        GameObject canvas = Canvas("MainMenuCanvas");
        GameObject saving = UI("SaveSlotsForSaving", canvas.transform);
        GameObject loading = UI("SaveSlotsForLoading", canvas.transform);
        for (int slot = 1; slot <= 4; slot++)
        {
            Button forSaving = Button("SaveSlot" + slot, saving.transform);
            Text("FreeText", forSaving.transform);
            Text("InUseText", forSaving.transform);
            Button forLoading = Button("SaveSlot" + slot, loading.transform);
            GameObject explanation = UI("ExplanationHolder", forLoading.transform);
            UI("Text", explanation.transform, typeof(Text), typeof(I2.Loc.Localize));
            Text("savedGameText", explanation.transform);
            Text("noSavedGameText", explanation.transform);
        }
        MainMenuUI menu = UI("MainMenuUI", canvas.transform).AddComponent<MainMenuUI>();
        menu.saveSlotsParentForSaving = saving;
        menu.saveSlotsParentForLoading = loading;
        menu.saveSlot1Button = saving.transform.GetChild(0).GetComponent<Button>();
        menu.saveSlot1ButtonForLoading = loading.transform.GetChild(0).GetComponent<Button>();
        Fill(menu, "selectedDifficultyButton", "selectedSaveSlotButton", "selectedSaveSlotButtonForLoading");
        foreach (string holder in new[] { "itemHolder2", "itemHolder3", "itemHolder4" })
        {
            GameObject go = (GameObject)typeof(MainMenuUI).GetField(holder).GetValue(menu);
            UI("BackButton", go.transform);
        }
        UI("PlayButton", menu.itemHolder3.transform);
        UI("LoadGameButton", menu.itemHolder4.transform);
    }

    static void BuildSkirmish() { MusicManagerObject(); }

    static void BuildStoryScreen() { MusicManagerObject(); }
}
