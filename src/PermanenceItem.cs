/*
 * Marks one XP-purchasable item as unlocked, syncing from GameStats on Start and hiding its
 * LockedIcon child once unlocked.
 */
using UnityEngine;

public class PermanenceItem : MonoBehaviour
{
    public GameStats.UnlockableItem unlockableItem;

    public int xpCost;

    public bool isUnlocked;

    private void Start()
    {
        SetItemUnlockedSettings();
    }

    private void SetItemUnlockedSettings()
    {
        if (GameStats.instance != null)
        {
            if (GameStats.instance.CheckPermanentItemUnlocked(unlockableItem))
            {
                UnlockItem();
            }
        }
    }

    /// <summary>
    /// Called from Start and by the unlock screen; nothing shown here ever resets the flag.
    /// </summary>
    public void UnlockItem()
    {
        isUnlocked = true;
        transform.transform.Find("LockedIcon").gameObject.SetActive(false);
    }
}
