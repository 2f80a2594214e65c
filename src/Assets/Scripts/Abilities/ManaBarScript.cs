using UnityEngine;
using UnityEngine.UI;

//The player's mana for abilities: fills up over time, abilities spend it
public class ManaBarScript : MonoBehaviour {

    public float currentMana;
    public float maxMana = 100f;
    public float manaPerSecond = 1f;
    public Image manaBarImage;

    void Update() {
        currentMana = Mathf.Clamp(currentMana + manaPerSecond * Time.deltaTime, 0f, maxMana);
        if (manaBarImage != null) {
            manaBarImage.fillAmount = currentMana / maxMana;
        }
    }
}
