/*
 * A buy-menu entry that shows the cost of its turret, hangar or modifier, and hides its buy
 * controls while the upgrade menu tab holder is active.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class SubMenuItem : MonoBehaviour {
    public enum MenuItem { Turret, Hangar, Modifier}
    public MenuItem menuItem;
    public GameObject turret, turretIcon;
    [TermsPopup]
    public string localizationTerm;
    GameObject turretBuyButton, cashImage;
    Text costText;

    void Awake() {
        turretBuyButton = transform.Find("TurretBuyButton").gameObject;
        cashImage = transform.Find("CashImage").gameObject;
        costText = transform.Find("CostText").GetComponent<Text>();
    }
    // Use this for initialization
    void Start () {
        // In a new game, registers the item's upgrade settings for the player faction; loaded
        // games skip this.
        if (!GlobalTurretUpgrades.instance.loadedGame) {
            GlobalTurretUpgrades.instance.SaveGlobalSettingsToList(turret.GetComponent<UpgradableItem>(), GameController.Faction.Player);
        }
        // The single turret field holds the prefab for all three kinds, and menuItem picks which
        // component supplies the cost.
        if (menuItem == MenuItem.Turret) {
            costText.text = turret.GetComponent<Turret>().cost.ToString();
        }
        else if (menuItem == MenuItem.Hangar) {
            costText.text = turret.GetComponent<playerHangar>().cost.ToString();
        }
        else if (menuItem == MenuItem.Modifier) {
            costText.text = turret.GetComponent<ModifierItem>().cost.ToString();
        }
    }
    void OnEnable() {
        // Controls are shown first and hidden only when the upgrade tab is open, so each enable
        // resets them. Awake runs before OnEnable, so the cached children exist here.
        turretBuyButton.SetActive(true);
        cashImage.SetActive(true);
        costText.gameObject.SetActive(true);
        if (UIVisibilityManager.instance.upgradeMenuTabHolder.activeSelf) {
            turretBuyButton.SetActive(false);
            cashImage.SetActive(false);
            costText.gameObject.SetActive(false);
        }
    }
}
