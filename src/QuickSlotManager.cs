/*
 * Keeps one registered item per quick-slot UI, and accepts only consumables or a null to clear a
 * slot. Each time the inventory changes, every slot is redrawn with the inventory's current stack
 * for that item id. A slot whose id is no longer in the inventory is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickSlotManager : MonoBehaviour
{
    public static QuickSlotManager Instance;

    [Tooltip("실제 퀵슬롯 UI 슬롯들 (QuickSlotUI 컴포넌트들)")]
    public QuickSlotUI[] quickSlotUIs;

    private Item[] quickSlotItems; // 실제 아이템 등록 슬롯

    private void Awake()
    {
        // The manager lives in the Player scene with its slots and the inventory, so a reloaded
        // scene's manager takes over from the unloaded one.
        Instance = this;
        // Sized once from the UI array. Indexes in quickSlotItems and quickSlotUIs match one to
        // one.
        quickSlotItems = new Item[quickSlotUIs.Length];
    }

    private void Start()
    {
        if (Inventory.instance != null)
        {
            // Subscribes only if Inventory exists by Start. Otherwise slots refresh only on
            // RegisterItem.
            Inventory.instance.onChangeItem += UpdateAllQuickSlotUIs;
        }
    }

    public void RegisterItem(int slotIndex, Item item)
    {
        if (slotIndex < 0 || slotIndex >= quickSlotItems.Length)
            return;

        // A non-consumable item leaves the slot as it was, but the UI is still redrawn.
        if (item != null && item.itemType == ItemType.Consumables)
        {
            quickSlotItems[slotIndex] = item;
            Debug.Log($"{item.itemName}을 퀵슬롯 {slotIndex}에 등록");
        }
        else if (item == null)
        {
            quickSlotItems[slotIndex] = null;
        }

        UpdateAllQuickSlotUIs();
    }

    public Item GetItem(int slotIndex)
    {
        if (slotIndex < 0 || slotIndex >= quickSlotItems.Length)
            return null;

        return quickSlotItems[slotIndex];
    }

    public void UpdateAllQuickSlotUIs()
    {
        for (int i = 0; i < quickSlotUIs.Length; i++)
        {
            Item item = quickSlotItems[i];

            if (item != null)
            {
                // Matched by id. For example, a registered potion with 4 in the inventory shows 4.
                // When none remain, the registration is dropped, not just hidden.
                var found = Inventory.instance.items.Find(x => x.item.id == item.id);
                if (found != null)
                {
                    quickSlotUIs[i].UpdateSlot(found.item, found.count);
                }
                else
                {
                    quickSlotItems[i] = null;
                    quickSlotUIs[i].UpdateSlot(null, 0);
                }
            }
            else
            {
                quickSlotUIs[i].UpdateSlot(null, 0);
            }
        }
    }
}
