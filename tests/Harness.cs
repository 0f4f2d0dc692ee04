using System.Linq;
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time, each on a fresh world with the example's scenes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        UnityHost.Reset();
        Runner.RealTime = false;
        Runner.Start();
    }

    // Input lines, as the example's runner reads them.
    protected static void Play(params string[] lines)
    {
        foreach (string line in lines) Runner.Line(line);
    }

    protected static GameObject Find(string path) => UnityHost.Find(path);
    protected static T Get<T>(string path) => Find(path).GetComponent<T>();
    protected static HeroKnight Hero => Get<HeroKnight>("HeroKnight");
    protected static StatData Stats => Hero.statData;
    protected static string Text(string path) => Get<TMPro.TMP_Text>(path).text;
    protected static void Wait(float s) => Play("wait " + s.ToString(System.Globalization.CultureInfo.InvariantCulture));

    // How many of an item the inventory holds; Give adds one of each id from the database.
    protected static int Count(int id) => Inventory.instance.items.Where(i => i.item.id == id).Sum(i => i.count);

    protected static void Give(params int[] ids)
    {
        foreach (int id in ids) Inventory.instance.AddItem(ItemDatabase.instance.itemDB.Find(i => i.id == id));
    }
}
