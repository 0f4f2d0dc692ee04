/*
 * Spawns a monster's loot: DropItems walks the MonsterDropTable on the same object, rolls each
 * entry against its chance, looks the id up in ItemDatabase.instance, and instantiates dropCount
 * field items near the monster, each holding a fresh copy of the database item.
 */
using UnityEngine;

[RequireComponent(typeof(MonsterDropTable))]
public class MonsterDropper : MonoBehaviour
{
    public GameObject fieldItemPrefab;

    public void DropItems()
    {
        MonsterDropTable dropTable = GetComponent<MonsterDropTable>();
        ItemDatabase db = ItemDatabase.instance;

        if (dropTable == null || fieldItemPrefab == null || db == null)
        {
            Debug.LogWarning("[MonsterDropper] DropItems 실패: 컴포넌트 누락");
            return;
        }

        Transform dropPoint = transform.Find("DropPoint"); // 선택적으로 드랍 위치 분리 가능

        foreach (DropItem drop in dropTable.dropTable)
        {
            // Random.value lies in 0 to 1 inclusive, so a chance of 1 always drops, and a chance
            // of 0 drops only on a roll of exactly 0.
            if (Random.value <= drop.dropChance)
            {
                // Find returns null for an unknown id; that entry is logged and skipped.
                Item baseItem = db.itemDB.Find(x => x.id == drop.itemId);
                if (baseItem == null)
                {
                    Debug.LogWarning($"[MonsterDropper] id {drop.itemId} 에 해당하는 아이템이 없습니다.");
                    continue;
                }

                for (int i = 0; i < drop.dropCount; i++)
                {
                    // Without a DropPoint child, items land 1.1 units below the monster; in both
                    // cases x is spread by up to one unit to each side.
                    Vector3 dropPos = dropPoint != null
                        ? dropPoint.position + new Vector3(Random.Range(-1f, 1f), 0f, 0f)
                        : transform.position + new Vector3(Random.Range(-1f, 1f), -1.1f, 0f);

                    Item itemInstance = new Item
                    {
                        id = baseItem.id,
                        itemType = baseItem.itemType,
                        itemName = baseItem.itemName,
                        itemImage = baseItem.itemImage,
                        description = baseItem.description,
                        originData = baseItem // ← 이거 꼭 포함!
                    };

                    GameObject dropped = Instantiate(fieldItemPrefab, dropPos, Quaternion.identity);
                    dropped.GetComponent<FieldItems>().SetItem(itemInstance);

                    // Prefabs with a Rigidbody2D fall under gravity without tipping over.
                    Rigidbody2D rb = dropped.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        rb.gravityScale = 1;
                        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
                    }

                    Debug.Log($"[MonsterDropper] {baseItem.itemName} 드롭됨 (id={drop.itemId})");
                }
            }
        }
    }
}
