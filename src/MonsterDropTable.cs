/*
 * Lists a monster's possible drops; each entry names an item id, a chance from 0 to 1 and a count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DropItem
{
    public int itemId;
    [Range(0f, 1f)] public float dropChance = 1f; // 확률 (0~1)
    [Min(1)] public int dropCount = 1;            // 드랍 수량
}

public class MonsterDropTable : MonoBehaviour
{
    public List<DropItem> dropTable = new List<DropItem>();
}
