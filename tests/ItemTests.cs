/*
 * Plays the example through its input lines and checks items: field pickups stacking into one
 * inventory entry, the quick slot accepting only consumables both before and after a reload, and a
 * shop that sells for runes, buys items back and closes when the player leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    static Inventory Bag => Inventory.instance;

    [Fact]
    public void I1_FieldItemsArePickedUpStackedByIdAndGo()
    {
        FieldItems[] field = Object.FindObjectsOfType<FieldItems>();
        // The scene is expected to start with 50 field items.
        Assert.Equal(50, field.Length);
        // Two field items of one id, touched by the player one after the other.
        int id = field.GroupBy(f => f.item.id).First(g => g.Count() > 1).Key;
        int[] picks = Enumerable.Range(0, 50).Where(i => field[i].item.id == id).Take(2).ToArray();
        // The later item is touched first, so stacking must not depend on the order of pickup.
        Play($"enter HeroKnight FieldItem(Clone)[{picks[1]}]", $"enter HeroKnight FieldItem(Clone)[{picks[0]}]");
        Assert.Equal(2, Count(id));
        Assert.Single(Bag.items);
        // Both picked-up items are gone from the field, which leaves 48 of 50.
        Assert.Equal(48, Object.FindObjectsOfType<FieldItems>().Length);
    }

    // The same in the Player scene that R loads again after a death.
    [Fact]
    public void I2_QuickSlotTakesConsumablesShowsCountAndDropsGoneItems()
    {
        // The second pass kills the hero and reloads with R, so the quick slot is checked again
        // against the reloaded Player scene.
        foreach (bool retry in new[] { false, true })
        {
            if (retry)
            {
                Get<Player3hp>("HeroKnight").ApplyDamage(500);
                Play("R", "wait 0.1");
            }
            // Slot1 ends up holding item 5 and Slot2 holds the two id-1 items in one stack.
            Give(5, 1, 1);
            Play("drag Inventory/Slot1 QuickSlot1");
            Assert.Null(QuickSlotManager.Instance.GetItem(0));
            Assert.False(Find("QuickSlot1/Icon").activeSelf);

            Play("drag Inventory/Slot2 QuickSlot1");
            Assert.Equal(1, QuickSlotManager.Instance.GetItem(0).id);
            Assert.True(Find("QuickSlot1/Icon").activeSelf);
            Assert.Equal("2", Text("QuickSlot1/Count"));

            // One use leaves one item, and a count of one shows as empty text.
            Play("Alpha1");
            Assert.Equal("", Text("QuickSlot1/Count"));
            Play("Alpha1");
            Assert.Equal(0, Count(1));
            Assert.Null(QuickSlotManager.Instance.GetItem(0));
            Assert.False(Find("QuickSlot1/Icon").activeSelf);
        }
    }

    [Fact]
    public void I3_ShopSellsItsStockForRunesBuysBackAndClosesOnLeaving()
    {
        Stats.rune = "105";
        Play("enter ShopNPC HeroKnight", "E");
        Assert.True(Find("ShopPanel").activeSelf);
        Assert.Equal(12, Find("ShopPanel/Content").transform.childCount);
        Transform row = Find("Content").transform.GetChild(1);
        Assert.Equal("Red Potion", row.Find("Name").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal("10", row.Find("Price").GetComponent<TMPro.TMP_Text>().text);

        // Row 1 is the Red Potion at 10 and row 3 the sword at 100, so 105 runes buy only the
        // potion.
        Play("click Content/Row(Clone)[1]/Buy", "click Content/Row(Clone)[3]/Buy");
        Assert.Equal("95", Stats.rune);   // the sword (100) is refused
        Assert.Equal(1, Count(1));
        Assert.Equal(0, Count(5));

        Give(100);
        Play("drag Inventory/Slot2 Sell");
        // Selling item 100 raises the runes from 95 to 100.
        Assert.Equal("100", Stats.rune);
        Assert.Equal(0, Count(100));

        Play("exit ShopNPC HeroKnight");
        Assert.False(Find("ShopPanel").activeSelf);
    }
}
