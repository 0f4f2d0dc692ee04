/*
 * Draws one quick slot: a non-null item shows its icon, and a null item hides the icon and clears
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuickSlotUI : MonoBehaviour
{
    public Image itemIcon;
    public TextMeshProUGUI itemCountText;

    public void UpdateSlot(Item item, int count)
    {
        if (item != null)
        {
            itemIcon.sprite = item.itemImage;
            itemIcon.gameObject.SetActive(true);
            // A count appears only for stacks above one, so a single item shows no number.
            itemCountText.text = count > 1 ? count.ToString() : "";
        }
        else
        {
            itemIcon.sprite = null;
            itemIcon.gameObject.SetActive(false);
            itemCountText.text = "";
        }
    }
}
