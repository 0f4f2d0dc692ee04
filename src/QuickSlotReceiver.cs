using UnityEngine;
using UnityEngine.EventSystems;

// 퀵슬롯 칸: 인벤토리 Slot을 드롭하면 등록, 숫자키(HeroKnight)로 사용
public class QuickSlotReceiver : MonoBehaviour, IDropHandler
{
    public int slotIndex;

    public void OnDrop(PointerEventData eventData)
    {
        Item draggedItem = Slot.draggedItem;
        if (draggedItem == null) return;

        // 소비 아이템만 등록됨 (QuickSlotManager에서 거름)
        QuickSlotManager.Instance.RegisterItem(slotIndex, draggedItem);
        Slot.dropSuccessful = true;
    }

    public void UseItem()
    {
        Item item = QuickSlotManager.Instance.GetItem(slotIndex);
        if (item == null) return;

        Inventory.instance.RemoveItem(item.id, 1);
        // heal 게이지를 가득 채우면 BuffManager가 지속 회복을 시작한다
        Inventory.instance.GetComponent<BuffManager>().AddDebuffGauge("heal", 100f);
        Debug.Log($"[QuickSlot] {item.itemName} 사용");
    }
}
