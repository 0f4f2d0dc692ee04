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
}
