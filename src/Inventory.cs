using System.Collections.Generic;
using UnityEngine;

// 플레이어에 붙는 인벤토리
public class Inventory : MonoBehaviour
{
    public static Inventory instance;

    public List<InventoryItem> items = new List<InventoryItem>();

    // 아이템 목록이 바뀔 때마다 호출 (Slot, QuickSlotManager)
    public System.Action onChangeItem;

    private void Awake()
    {
        instance = this;
    }

    public void AddItem(Item item)
    {
        // 같은 id는 한 칸에 쌓는다
        InventoryItem found = items.Find(x => x.item.id == item.id);
        if (found != null)
            found.count++;
        else
            items.Add(new InventoryItem(item, 1));

        Debug.Log($"[Inventory] {item.itemName} 획득");
        onChangeItem?.Invoke();
    }

    public void RemoveItem(int itemId, int count)
    {
        // 없는 아이템이면 아무것도 하지 않음
        InventoryItem found = items.Find(x => x.item.id == itemId);
        if (found == null) return;

        found.count -= count;
        if (found.count <= 0)
            items.Remove(found);

        Debug.Log($"[Inventory] {found.item.itemName} {count}개 제거");
        onChangeItem?.Invoke();
    }

    // 필드 아이템에 닿으면 한 번만 주워서 인벤토리에 넣고 없앤다
    private void OnTriggerEnter2D(Collider2D collision)
    {
        FieldItems fieldItem = collision.GetComponent<FieldItems>();
        if (fieldItem == null || fieldItem.IsPicked()) return;

        fieldItem.MarkAsPicked();
        AddItem(fieldItem.GetItem());
        fieldItem.DestroyItem();
    }
}
