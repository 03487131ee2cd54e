/*
 * Shows or hides collectibles on the radar according to the shop's radar level. All collectibles
 * are found once at Start. Each frame the current radar level is compared to the last one seen. On
 * a change, the Locatable component of every cached collectible is enabled when the level meets
 * its tier and disabled otherwise.
 */
using UnityEngine;
using Ilumisoft.RadarSystem;

public class RadarTierManager : MonoBehaviour
{
    public ShopManager shopManager;
    private Collectible[] allCollectibles;
    /// <summary>
    /// Starts at 0, so if the shop begins above level 0, the first Update repeats the pass that
    /// Start already made.
    /// </summary>
    private int lastRadarLevel = 0;

    void Start()
    {
        if (shopManager == null)
        {
            Debug.LogError("RadarTierManager: ShopManager not assigned!");
            // Returning here leaves allCollectibles null, so UpdateRadarVisibility exits every
            // time.
            return;
        }

        // Cache all collectibles at start (ONLY on Start)
        allCollectibles = FindObjectsOfType<Collectible>();

        // DEBUG: How many collectibles?
        Debug.Log($"RadarTierManager: Found {allCollectibles.Length} collectibles.");

        UpdateRadarVisibility();
    }

    void Update()
    {
        if (shopManager != null && lastRadarLevel != shopManager.radarLevel)
        {
            UpdateRadarVisibility();
            // Recorded after the pass, so a level change triggers exactly one refresh.
            lastRadarLevel = shopManager.radarLevel;
        }
    }

    void UpdateRadarVisibility()
    {
        if (shopManager == null || allCollectibles == null)
            return;

        foreach (var collectible in allCollectibles)
        {
            // Collected items destroy themselves, and destroyed Unity objects compare equal to
            // null, so they are skipped.
            if (collectible == null) continue;

            var locatable = collectible.GetComponent<Locatable>();
            if (locatable != null)
            {
                // A radar level of 1 and a tier of 2 disables the component; a level of 2 or more
                // enables it.
                bool shouldShow = shopManager.radarLevel >= collectible.radarTier;

                // Only real changes are written and logged, which avoids repeating the log on
                // every level change.
                if (locatable.enabled != shouldShow)
                {
                    locatable.enabled = shouldShow;

                    // DEBUG OUTPUT:
                    Debug.Log($"{collectible.name}: Locatable {(shouldShow ? "enabled" : "disabled")}, player radar level = {shopManager.radarLevel}, collectible tier = {collectible.radarTier}");
                }
            }
        }
    }
}
