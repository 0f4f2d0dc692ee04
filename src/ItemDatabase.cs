/*
 * Holds the master item list in a static instance set in Awake, so later calls from other scripts
 * such as MonsterDropper can read itemDB; on Start it spawns 50 field items, each a copy of a
 * random entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabase : MonoBehaviour
{
    public static ItemDatabase instance;

    public List<Item> itemDB = new List<Item>();

    [Space]
    public GameObject fieldItemPrefab;
    public Vector3[] pos;


    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // itemDB must not be empty and pos needs at least 50 entries, one per spawn.
        for (int i = 0; i < 50; i++)
        {
            Item original = itemDB[Random.Range(0, itemDB.Count)];

            Item randomItem = new Item()
            {
                id = original.id,
                itemType = original.itemType,
                itemName = original.itemName,
                itemImage = original.itemImage,
                originData = original,
                price = original.price
            };

        GameObject temp = Instantiate(fieldItemPrefab, pos[i], Quaternion.identity);
        temp.GetComponent<FieldItems>().SetItem(randomItem);
    }
    }
}
