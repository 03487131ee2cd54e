/*
 * Backs the shop panel. While this component is enabled, the third-person controller's movement is
 * switched off. Each purchase method asks playerInventory.SpendMoney for the price and changes
 * state only when it returns true, then refreshes the money and inventory text. Radar and armor
 * levels are held here, with armor copied into playerStats; health refill and markers act on
 * playerStats and markerPlacer directly.
 */
using UnityEngine;
using TMPro;
using StarterAssets;

public class ShopManager : MonoBehaviour
{
    public PlayerInventory playerInventory;
    public PlayerStats playerStats;

    [Header("UI Elements")]
    public TMP_Text moneyText;
    public TMP_Text itemsText;

    [Header("Marker Settings")]
    public MarkerPlacer markerPlacer;
    public int markerPrice = 5;
    public int markerBuyAmount = 1;

    [Header("Radar Upgrades")]
    public int radarLevel = 1;
    /// <summary>
    /// Index 0 prices level 2, index 1 level 3 and index 2 level 4, since radar starts at level 1.
    /// </summary>
    public int[] radarUpgradeCosts = { 50, 100, 200 };

    [Header("Armor Upgrades")]
    public int armorLevel = 0;
    /// <summary>
    /// Index n prices armor level n + 1; armor starts at 0.
    /// </summary>
    public int[] armorUpgradeCosts = { 50, 100, 200, 400 };

    [Header("Health Refill")]
    public int healthRefillCost = 25;

    private ThirdPersonController tpc;

    void Awake()
    {
        // Awake runs before OnEnable, so the first OnEnable can already freeze movement; if no
        // controller is found the shop works without locking movement.
        tpc = FindFirstObjectByType<ThirdPersonController>();
    }

    void OnEnable()
    {
        if (tpc != null)
        {
            tpc.canMove = false;
        }
        // Refreshes the text each time the panel is shown, so values changed elsewhere appear.
        UpdateUI();
    }

    void OnDisable()
    {
        if (tpc != null)
        {
            tpc.canMove = true;
        }
    }

    /// <summary>
    /// Rebuilds both texts from scratch, so playerInventory and playerStats must be assigned
    /// whenever the matching text field is set. An empty item list still prints the header plus the
    /// level and health lines.
    /// </summary>
    void UpdateUI()
    {
        if (moneyText != null)
        {
            moneyText.text = $"Money: {playerInventory.money}";
        }

        if (itemsText != null)
        {
            string itemsInfo = "Inventory:\n";
            foreach (var item in playerInventory.items)
            {
                itemsInfo += $"{item.itemName}: {item.quantity}\n";
            }
            itemsInfo += $"\nRadar Level: {radarLevel}\n";
            itemsInfo += $"Armor Level: {armorLevel}\n";
            itemsInfo += $"Health: {playerStats.currentHealth}/{playerStats.maxHealth}\n";

            itemsText.text = itemsInfo;
        }
    }

    public void SellAllItems()
    {
        // The returned total is only logged here; the UI refresh then shows whatever the inventory
        // now holds.
        int total = playerInventory.SellAllItems();
        Debug.Log($"Player sold all items for {total} money.");
        UpdateUI();
    }

    public void BuyMarker()
    {
        if (playerInventory.SpendMoney(markerPrice))
        {
            if (markerPlacer != null)
            {
                markerPlacer.AddMarkers(markerBuyAmount);
            }

            Debug.Log("Bought a marker!");
            UpdateUI();
        }
        else
        {
            Debug.Log("Not enough money to buy a marker!");
        }
    }

    public void BuyRadarTier2()
    {
        // Each tier checks only the current level, so a tier can be bought directly: at level 1,
        // BuyRadarTier4 charges radarUpgradeCosts[2] (200) and jumps to 4, after which
        // BuyRadarTier2 returns without charging.
        if (radarLevel >= 2) return;
        if (playerInventory.SpendMoney(radarUpgradeCosts[0]))
        {
            radarLevel = 2;
            Debug.Log("Radar upgraded to level 2!");
            UpdateUI();
        }
    }

    public void BuyRadarTier3()
    {
        if (radarLevel >= 3) return;
        if (playerInventory.SpendMoney(radarUpgradeCosts[1]))
        {
            radarLevel = 3;
            Debug.Log("Radar upgraded to level 3!");
            UpdateUI();
        }
    }

    public void BuyRadarTier4()
    {
        if (radarLevel >= 4) return;
        if (playerInventory.SpendMoney(radarUpgradeCosts[2]))
        {
            radarLevel = 4;
            Debug.Log("Radar upgraded to level 4!");
            UpdateUI();
        }
    }

    public void BuyArmorTier1()
    {
        if (armorLevel >= 1) return;
        if (playerInventory.SpendMoney(armorUpgradeCosts[0]))
        {
            armorLevel = 1;
            // Copied to playerStats so the level held there matches the one shown in the shop.
            playerStats.armorLevel = armorLevel;
            Debug.Log("Armor upgraded to level 1!");
            UpdateUI();
        }
    }

    public void BuyArmorTier2()
    {
        if (armorLevel >= 2) return;
        if (playerInventory.SpendMoney(armorUpgradeCosts[1]))
        {
            armorLevel = 2;
            playerStats.armorLevel = armorLevel;
            Debug.Log("Armor upgraded to level 2!");
            UpdateUI();
        }
    }

    public void BuyArmorTier3()
    {
        if (armorLevel >= 3) return;
        if (playerInventory.SpendMoney(armorUpgradeCosts[2]))
        {
            armorLevel = 3;
            playerStats.armorLevel = armorLevel;
            Debug.Log("Armor upgraded to level 3!");
            UpdateUI();
        }
    }

    public void BuyArmorTier4()
    {
        if (armorLevel >= 4) return;
        if (playerInventory.SpendMoney(armorUpgradeCosts[3]))
        {
            armorLevel = 4;
            playerStats.armorLevel = armorLevel;
            Debug.Log("Armor upgraded to level 4!");
            UpdateUI();
        }
    }

    public void BuyHealthRefill()
    {
        // Checked before spending so no money is taken when health is already at maximum.
        if (playerStats.currentHealth >= playerStats.maxHealth)
        {
            Debug.Log("Health is already full!");
            return;
        }

        if (playerInventory.SpendMoney(healthRefillCost))
        {
            playerStats.currentHealth = playerStats.maxHealth;
            Debug.Log("Health fully refilled!");
            UpdateUI();
        }
        else
        {
            Debug.Log("Not enough money to refill health!");
        }
    }
}
