/*
 * Shows one item in the world: SetItem stores a copy and shows its sprite, and a pickup can flag
 * the item as picked and then destroy it.
 */
using UnityEngine;

public class FieldItems : MonoBehaviour
{
    public Item item;
    public SpriteRenderer image;

    private bool isPicked = false;

    public void SetItem(Item _item)
    {
        // If the passed item already has originData, that value is kept, so copies of copies still
        // point at the first source.
        item = new Item
        {
            id = _item.id,
            itemName = _item.itemName,
            itemImage = _item.itemImage,
            itemType = _item.itemType,
            description = _item.description,
            originData = _item.originData ?? _item // 여기 중요!
        };

        image.sprite = item.itemImage;
    }

    public Item GetItem()
    {
        return item;
    }

    public void DestroyItem()
    {
        Destroy(gameObject);
    }

    public bool IsPicked()
    {
        return isPicked;
    }

    public void MarkAsPicked()
    {
        isPicked = true;
    }
}
