/*
 * Shows one inventory entry by index and lets the player drag it onto drop targets. The drag state
 * lives in two static fields shared by all slots and receivers. OnBeginDrag sets draggedItem and
 * clears dropSuccessful; a receiver's OnDrop, which runs before OnEndDrag, sets dropSuccessful;
 * OnEndDrag moves the icon back and clears draggedItem. The slot redraws whenever the inventory
 * raises its change event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// 인벤토리 칸: slotIndex 번째 아이템을 보여주고 드래그로 넘겨준다
public class Slot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // 드래그 중인 아이템 (QuickSlotReceiver, ShopSellReceiver가 읽음)
    public static Item draggedItem;
    public static bool dropSuccessful;

    public int slotIndex;
    public Image itemIcon;
    public TextMeshProUGUI itemCountText;

    private Vector2 iconStartPos;
    private RectTransform IconRect => itemIcon.GetComponent<RectTransform>();

    private void Start()
    {
        // Start runs after every Awake in the scene, so Inventory.instance is already set when the
        // inventory is in the same scene.
        Inventory.instance.onChangeItem += UpdateSlot;
        UpdateSlot();
    }

    private void UpdateSlot()
    {
        var items = Inventory.instance.items;
        if (slotIndex < items.Count)
        {
            itemIcon.sprite = items[slotIndex].item.itemImage;
            itemIcon.gameObject.SetActive(true);
            // A count of 1 shows no number; a count of 3 shows "3".
            itemCountText.text = items[slotIndex].count > 1 ? items[slotIndex].count.ToString() : "";
        }
        else
        {
            itemIcon.sprite = null;
            itemIcon.gameObject.SetActive(false);
            itemCountText.text = "";
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        var items = Inventory.instance.items;
        if (slotIndex >= items.Count) return;

        draggedItem = items[slotIndex].item;
        dropSuccessful = false;
        iconStartPos = IconRect.anchoredPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // 아이콘이 마우스를 따라 움직임
        if (draggedItem != null)
            IconRect.anchoredPosition += eventData.delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (draggedItem == null) return;

        if (!dropSuccessful)
            Debug.Log($"[Slot] {draggedItem.itemName} 드롭 취소");
        // The icon always moves back, even after a successful drop; only an inventory change
        // redraws what the slot shows.
        IconRect.anchoredPosition = iconStartPos;
        draggedItem = null;
    }
}
