/*
 * Tests the level-up shrine, which previews levels with their rune cost and projected stats and
 * then pays and heals on confirm, and the rune counter that counts up to new totals. Costs and
 * totals are shown in groups of four digits, each with a unit word. Paid opens the shrine and
 * reports how many runes a confirm took.
 */
using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
    static bool Open => Find("LevelUpUI").activeSelf;

    [Fact]
    public void L1_ShrinePreviewsLevelsAndConfirmPaysLevelsAndHeals()
    {
        Stats.rune = "20";
        Stats.health = 50;
        // The player must be inside the shrine trigger before E opens the window; at the current
        // level the cost is 0.
        Play("enter LevelUpShrine HeroKnight", "E");
        Assert.True(Open);
        Assert.Equal("1", Text("CurrentLevel"));
        Assert.Equal("20", Text("OwnedRune"));
        Assert.Equal("0", Text("RequiredRune"));

        Play("click Plus", "click Plus");
        Assert.Equal("3", Text("TargetLevel"));
        // Level 1 to 2 costs 6 and 2 to 3 costs 7.
        Assert.Equal("13", Text("RequiredRune"));   // 6 + 7
        Assert.Equal("→ 140", Text("ProjectedHp"));
        Assert.Equal("→ 9", Text("ProjectedAtk"));
        Assert.Equal("→ 6.0", Text("ProjectedDef"));
        // Back to level 2 and confirm: 20 - 6 = 14, and health fills to the new maximum of 120.
        Play("click Minus", "click Confirm");
        Assert.False(Open);
        Assert.Equal(2, Stats.level);
        Assert.Equal("14", Stats.rune);
        Assert.Equal(120, Stats.health);

        Play("E", "click Plus", "click Plus", "click Confirm");   // 7 + 8 > 14
        Assert.False(Open);
        Assert.Equal(2, Stats.level);
        Assert.Equal("14", Stats.rune);

        Play("E", "click LevelUpUI/Cancel");
        Assert.False(Open);
        // Leaving the shrine trigger closes the window.
        Play("E", "exit LevelUpShrine HeroKnight");
        Assert.False(Open);
    }

    [Fact]
    public void L2_RuneTextCountsUpToTheNewTotal()
    {
        Assert.Equal("0", Text("RuneText"));
        // The stat changes at once, while the text counts up: partway at 0.4 s and final by 0.9 s.
        Get<RuneUI>("RuneUI").AddRune(12345);
        Assert.Equal("12345", Stats.rune);
        Play("wait 0.4");
        Assert.NotEqual("0", Text("RuneText"));
        Assert.NotEqual("1만 2345", Text("RuneText"));
        Play("wait 0.5");
        Assert.Equal("1만 2345", Text("RuneText"));

        Stats.rune = "100000000";   // earned elsewhere: the text follows
        Play("wait 1");
        Assert.Equal("1억", Text("RuneText"));
    }

    // The runes that the shrine takes for going up some levels from a level.
    static long Paid(int level, int levels)
    {
        // The caller must already stand in the shrine, since E only opens it there.
        Stats.level = level;
        Stats.rune = "1000000000";
        Play("E");
        for (int i = 0; i < levels; i++) Play("click Plus");
        Play("click Confirm");
        return 1000000000 - long.Parse(Stats.rune);
    }

    [Fact]
    public void LevelUpUI_RuneCostSumsPerLevelCostsAndShowsGroupsOfFourDigits()
    {
        Play("enter LevelUpShrine HeroKnight");
        Assert.Equal(47, Paid(9, 2));   // 19, then 28 for the tenth level (x1.5)

        Stats.level = 75;
        Play("E", "click Plus");
        Assert.Equal("1377만 6387", Text("RequiredRune"));
        Play("click LevelUpUI/Cancel");
        Stats.level = 76;
        Play("E", "click Plus");
        Assert.Equal("1653만 1664", Text("RequiredRune"));   // x1.2 again
        Play("click LevelUpUI/Cancel");
        // Groups that are all zero are left out, so 1000000000005 shows only its top and bottom
        // groups.
        foreach (var (rune, shown) in new[] { ("0", "0"), ("100000000", "1억"), ("123456789", "1억 2345만 6789"), ("1000000000005", "1조 5") })
        {
            Stats.rune = rune;
            Play("E");
            Assert.Equal(shown, Text("OwnedRune"));
            Play("click LevelUpUI/Cancel");
        }
    }
}
