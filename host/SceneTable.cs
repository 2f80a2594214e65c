// The scenes the game loads, built on the stand-in engine in their plainest working form: the root objects named as
// the code finds them, the game's components, the named children their Awake/Start read; blank art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneTable
{
    public static readonly string[] BuildOrder = { "Boot", "MainMenu", "Skirmish", "StoryScreen", "StarMap", "LoadToMain",
        "LoadToMainMenu", "LoadToStarMap", "LoadToScoreScreen", "Main", "ScoreScreen" };

    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "Boot", BuildBoot },
        { "MainMenu", BuildMainMenu },
        { "Skirmish", BuildSkirmish },
        { "StoryScreen", BuildStoryScreen },
        { "StarMap", BuildStarMap },
        { "Main", BuildMain },
        { "ScoreScreen", BuildScoreScreen },
        { "LoadToMain", () => BuildLoadTo("Main") },
        { "LoadToMainMenu", () => BuildLoadTo("MainMenu") },
        { "LoadToStarMap", () => BuildLoadTo("StarMap") },
        { "LoadToScoreScreen", () => BuildLoadTo("ScoreScreen") },
    };

    public static void Build(string scene)
    {
        if (builders.TryGetValue(scene, out Action build)) build();
        else Debug.LogError("The host has no scene named " + scene);
    }

    // The first scene: what stays loaded for the whole game.
    static void BuildBoot()
    {
        // LevelData's inspector values the battle reads (AIController scales the AI's income by the sector's amplifier and, in a
        // campaign sector, limits the AI's units by the sector's difficulty, its sibling index 0-4; the player starts with the
        // upgrade points of the difficulty, on Easy with half again the cash and against enemy ships with a quarter less hull and
        // shield; the AI's bonuses of cash and upgrade points count times the difficulty's amplifier, 0 on Easy to 3 on Legend;
        // an enemy boarder carries the marines of the difficulty).
        LevelData levelData = Obj("LevelData", null, typeof(LevelData)).GetComponent<LevelData>();
        levelData.sectorDifficultyAmplifier = 1f;
        int[] shipsMax = { 6, 8, 10, 12, 14 }, stationsMax = { 2, 3, 4, 5, 6 };
        for (int sector = 1; sector <= 5; sector++)
        {
            typeof(LevelData).GetField("shipUnitsMaxMapSector" + sector).SetValue(levelData, shipsMax[sector - 1]);
            typeof(LevelData).GetField("stationUnitsMaxMapSector" + sector).SetValue(levelData, stationsMax[sector - 1]);
        }
        levelData.playerStartUpgradePointsEasy = 100;
        levelData.playerStartUpgradePointsNormal = 75;
        levelData.playerStartUpgradePointsHard = 50;
        levelData.playerStartUpgradePointsLegend = 25;
        levelData.enemyBoarderAmountMarinesEasy = 10;
        levelData.enemyBoarderAmountMarinesNormal = 15;
        levelData.enemyBoarderAmountMarinesHard = 20;
        levelData.enemyBoarderAmountMarinesLegend = 25;
        levelData.playerStartCashBonusEasy = 0.5f;
        levelData.lessEnemyHullPercentageEasy = levelData.lessEnemyShieldPercentageEasy = 0.25f;
        levelData.bonusToEAIStartingCash = 1000f;
        levelData.bonusToEAIDefStartingCash = 500f;
        levelData.bonusToEAICashPerSecond = 10f;
        levelData.bonusToEAIDefCashPerSecond = 5f;
        levelData.bonusToEAIUpgradesPerSecond = 0.1f;
        Obj("SaveMaster", null, typeof(SaveMaster));
        Obj("GameStats", null, typeof(GameStats));
        Fill(Obj("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>(), "audioSource");
        MusicManagerObject();
        Obj("Loader", null, typeof(Loader), typeof(LoadHelper));
    }

    // A loading scene: a LoadScene with its slider, which loads the scene after "LoadTo".
    static void BuildLoadTo(string sceneName)
    {
        GameObject canvas = Canvas("Canvas");
        Slider slider = UI("LoadingSlider", canvas.transform, typeof(Slider)).GetComponent<Slider>();
        GameObject loader = Obj("LoadScene");
        LoadScene loadScene = loader.AddComponent<LoadScene>();
        loadScene.sceneName = sceneName;
        loadScene.loadingSlider = slider;
    }

    public static MusicManager MusicManagerObject()
    {
        GameObject music = Obj("MusicManager", null, typeof(AudioSource));
        Obj("SecondaryAudioSource", music.transform, typeof(AudioSource));
        return Fill(music.AddComponent<MusicManager>());
    }

    // ---- helpers shared by the scene builders ----

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    public static Text Text(string name, Transform parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }

    public static Button Button(string name, Transform parent) { return UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }

    // A screen canvas with the event system the input controllers ask.
    public static GameObject Canvas(string name)
    {
        if (EventSystem.current == null && GameObject.Find("EventSystem") == null) Obj("EventSystem", null, typeof(EventSystem));
        return UI(name, null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
    }

    // Serialized references that the code reads and no scene object supplies: blank placeholder objects (a child
    // named after the field), blank sprites, clips and materials. Fields named in `except` hold runtime state: left null.
    public static T Fill<T>(T component, params string[] except) where T : Component
    {
        for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                if (Array.IndexOf(except, field.Name) >= 0 || field.GetValue(component) as UnityEngine.Object != null) continue;
                object placeholder = Placeholder(field.FieldType, field.Name, component.transform);
                if (placeholder != null) field.SetValue(component, placeholder);
            }
        return component;
    }

    static object Placeholder(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return UI(name, parent);
        if (type == typeof(Sprite)) return BlankSprite(name);
        if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
        if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default"));
        if (type == typeof(Transform) || type == typeof(RectTransform)) return UI(name, parent).transform;
        if (typeof(Selectable).IsAssignableFrom(type)) return UI(name, parent, typeof(Image)).AddComponent(type);
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly)
            return UI(name, parent).AddComponent(type);
        return null;
    }

    public static Sprite BlankSprite(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
