/*
 * Serializable data record holding an item's name, quantity and sell price.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class Item
{
    public string itemName;
    public int quantity;
    public int sellPrice;
}
