/*
 * Pairs an item with its stack count, serializable for the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public Item item;
    public int count;

    public InventoryItem(Item item, int count)
    {
        this.item = item;
        this.count = count;
    }
}
