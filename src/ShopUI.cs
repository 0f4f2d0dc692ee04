/*
 * Fills the shop panel with one row for each known item id and handles buying and selling against
 * the player's rune balance, which StatData keeps as a decimal string. Buying parses the balance
 * as a BigInteger, turns the purchase down if the balance is too low, subtracts the price, and
 * adds a field-by-field copy of the database item whose originData points at the original. Selling
 * removes one of the item and adds the price back.
 */
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
    public static ShopUI Instance;

    public GameObject shopPanel;   // ShopNPC.ShopPanel과 같은 패널
    public Transform content;      // 상품 줄이 들어갈 부모
    public GameObject rowPrefab;   // 자식 "Name", "Price"(TextMeshProUGUI)와 구매 Button

    /// <summary>
    /// Searched by tag every time it is read rather than cached.
    /// </summary>
    private StatData PlayerStat => GameObject.FindWithTag("Player").GetComponent<HeroKnight>().statData;

    private void Awake()
    {
        Instance = this;
        shopPanel.SetActive(false);
    }

    public void OpenShop(int[] itemIds)
    {
        shopPanel.SetActive(true);

        // Old rows are removed before new ones are built, so reopening the shop does not stack
        // rows.
        foreach (Transform child in content)
            Destroy(child.gameObject);

        foreach (int id in itemIds)
        {
            Item item = ItemDatabase.instance.itemDB.Find(x => x.id == id);
            if (item == null) continue;

            GameObject row = Instantiate(rowPrefab, content);
            row.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = item.itemName;
            row.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = item.price.ToString();
            // foreach gives each pass its own item variable, so every button buys the item of its
            // own row.
            row.GetComponentInChildren<Button>().onClick.AddListener(() => BuyItem(item));
        }
    }

    private void BuyItem(Item item)
    {
        StatData stat = PlayerStat;
        BigInteger owned = BigInteger.Parse(stat.rune);
        if (owned < item.price)
        {
            Debug.Log($"[ShopUI] 룬 부족: {item.itemName} 가격 {item.price}, 보유 {owned}");
            return;
        }

        // For example, a balance of "1000" and a price of 250 leave "750".
        stat.rune = (owned - item.price).ToString();
        // A new copy goes into the inventory rather than the database entry itself; originData
        // keeps the link back for selling.
        Inventory.instance.AddItem(new Item
        {
            id = item.id, itemType = item.itemType, itemName = item.itemName,
            itemImage = item.itemImage, description = item.description, price = item.price,
            equipType = item.equipType, bonusMaxHp = item.bonusMaxHp, bonusAttack = item.bonusAttack,
            bonusDefense = item.bonusDefense, bonusHpPercent = item.bonusHpPercent, bonusAtkPercent = item.bonusAtkPercent,
            bonusDefPercent = item.bonusDefPercent, bonusCritRate = item.bonusCritRate,
            bonusCritDmg = item.bonusCritDmg, originData = item
        });
        Debug.Log($"[ShopUI] {item.itemName} 구매 (-{item.price}, 남은 룬 {stat.rune})");
    }

    public void SellItem(Item item)
    {
        // 필드 아이템 복사본은 가격이 없으므로 원본 가격을 쓴다
        int price = (item.originData ?? item).price;
        Inventory.instance.RemoveItem(item.id, 1);

        StatData stat = PlayerStat;
        stat.rune = (BigInteger.Parse(stat.rune) + price).ToString();
        Debug.Log($"[ShopUI] {item.itemName} 판매 (+{price}, 보유 룬 {stat.rune})");
    }
}
