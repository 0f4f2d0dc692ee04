/*
 * Drop target that sells the item dragged from a Slot through ShopUI, and marks the drop as
 * handled only when a shop exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopSellReceiver : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        Item draggedItem = Slot.draggedItem;
        if (draggedItem == null) return;

        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.SellItem(draggedItem);
            Slot.dropSuccessful = true;
        }
    }
}
