/*
 * As soon as this object wakes, passes the scene name and slider to LevelData to load that scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{
    public string sceneName;
    public Slider loadingSlider;
    // Use this for initialization
    void Awake()
    {
        LevelData.instance.LoadSceneWithSlider(sceneName, loadingSlider);
    }
}
