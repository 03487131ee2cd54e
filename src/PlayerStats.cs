using UnityEngine;

/// <summary>
/// The player's health and armour, which the shop refills and upgrades.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    public int maxHealth = 100;
    public int currentHealth = 100;
    public int armorLevel = 0;
}
