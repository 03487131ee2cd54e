using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's finds and money: Collectible adds items, the shop sells them and spends the money.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    public int money = 0;
    public List<Item> items = new List<Item>();

    public void AddItem(string itemName, int quantity, int sellPrice)
    {
        Item held = items.Find(item => item.itemName == itemName);
        if (held != null)
        {
            held.quantity += quantity;
        }
        else
        {
            items.Add(new Item { itemName = itemName, quantity = quantity, sellPrice = sellPrice });
        }
    }

    /// <summary>
    /// Sells every item at its price times its quantity, empties the list and returns what it earned.
    /// </summary>
    public int SellAllItems()
    {
        int total = 0;
        foreach (var item in items)
        {
            total += item.sellPrice * item.quantity;
        }
        money += total;
        items.Clear();
        return total;
    }

    /// <summary>
    /// Takes the cost only when there is enough money; otherwise nothing changes and it returns false.
    /// </summary>
    public bool SpendMoney(int cost)
    {
        if (money < cost) return false;
        money -= cost;
        return true;
    }
}
