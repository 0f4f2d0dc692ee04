using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuffTests : GameTest
{
    static BuffManager Buffs => Get<BuffManager>("HeroKnight");
    static Image Icon(int i) => Get<Image>("Canvas/BuffIcons/icon" + i);
    static BuffIcon Icons => Get<BuffIcon>("Canvas/BuffIcons");

    // A flat buff adds to the totals, Block (Mouse1) adds 300% of base defense for 0.4 s; both expire.
    [Fact]
    public void B1_FlatAndPercentBuffsRaiseTotalsUntilTheyExpire()
    {
        Buffs.AddFlat(3, 2, 1);
        Play("Mouse1");
        Assert.Equal(8, Stats.TotalAttack);
        Assert.Equal(22, Stats.TotalDefense);
        Wait(0.5f);
        Assert.Equal(7, Stats.TotalDefense);
        Wait(0.6f);
        Assert.Equal(5, Stats.TotalAttack);
        Assert.Equal(5, Stats.TotalDefense);
    }

    // The debuffs that full gauges fire: damage each interval (Bleed 0.05% of max HP each frame,
    // heal restores), Burn halves attack and defense; each ends after its duration.
    [Theory]
    [InlineData("Poison", 1, 15, -14)]
    [InlineData("miniPoison", 2, 20, -5)]
    [InlineData("Burn", 1, 15, -5)]
    [InlineData("Bleed", 1, 5, -30)]
    [InlineData("heal", 1, 15, 50)]
    public void B1_DebuffsTickUntilTheyExpire(string name, float interval, float duration, float change)
    {
        Stats.maxHealth = 1000;
        Stats.health = 500;
        Buffs.AddDebuffGauge(name, 100);
        Play("wait 0.02");
        float hp = Stats.health;
        Wait(interval);
        Assert.Equal(hp + change, Stats.health, 3);
        Assert.Equal(name == "Burn" ? 2.5f : 5, Stats.TotalAttack);
        Assert.Equal(name == "Burn" ? 2.5f : 5, Stats.TotalDefense);
        Wait(duration);
        hp = Stats.health;
        Wait(interval);
        Assert.Equal(hp, Stats.health);
        Assert.Equal(5, Stats.TotalDefense);
    }

    // A gauge keeps its fill for 10 s, then decays at 5/s; at 100 it fires and empties; it does not
    // decay while its debuff runs; Kill takes the whole max HP at once.
    [Fact]
    public void B2_GaugesFillFireAndDecay()
    {
        Buffs.AddDebuffGauge("Poison", 60);
        Wait(9.9f);
        Assert.Equal(60, Buffs.GetGauge("Poison"));
        Wait(1.1f);
        Assert.Equal(55, Buffs.GetGauge("Poison"), 0);
        Buffs.AddDebuffGauge("Poison", 50);
        Assert.Equal(100, Buffs.GetGauge("Poison"));
        Wait(1.02f);
        Assert.Equal(0, Buffs.GetGauge("Poison"));
        Assert.Equal(86, Stats.health);
        Buffs.AddDebuffGauge("Poison", 30);
        Wait(11);
        Assert.Equal(30, Buffs.GetGauge("Poison"));

        Buffs.AddDebuffGauge("Kill", 100);
        Play("wait 0.02");
        Assert.Equal(0, Stats.health);
        Assert.True(Hero.isControlLocked);
    }

    // Icons take the first free slot of icon1..icon9 and clear when their debuff ends (10 s); a
    // debuff applied again while it runs keeps its one icon.
    [Fact]
    public void B3_DebuffIconsTakeTheFirstFreeSlotAndClearOnExpiry()
    {
        Play("enter HeroKnight PoisonZone");
        Wait(5);
        Play("enter HeroKnight BurnZone", "enter HeroKnight BurnZone");
        Assert.Same(Icons.Poison, Icon(1).sprite.texture);
        Assert.Same(Icons.Burn, Icon(2).sprite.texture);
        Assert.Equal(1, Icon(2).color.a);
        Assert.Null(Icon(3).sprite);
        Wait(5.1f);
        Assert.Null(Icon(1).sprite);
        Assert.Equal(0, Icon(1).color.a);
        Play("enter HeroKnight BleedZone");
        Assert.Same(Icons.Bleed, Icon(1).sprite.texture);
        Wait(5);
        Assert.Null(Icon(2).sprite);
    }

    // Each zone applies its debuff (1 damage a second) on entry.
    [Theory]
    [InlineData("PoisonZone", "Poison")]
    [InlineData("MiniPoisonZone", "miniPoison")]
    [InlineData("BleedZone", "Bleed")]
    [InlineData("BurnZone", "Burn")]
    public void B4_DebuffZonesApplyTheirDebuffOnEntry(string zone, string debuff)
    {
        Play("enter HeroKnight " + zone);
        Assert.Same(typeof(BuffIcon).GetField(debuff).GetValue(Icons), Icon(1).sprite.texture);
        Wait(1);
        Assert.Equal(99, Stats.health);
    }

    // SelfDebuff works through the target's own BuffManager (here a slime's).
    [Fact]
    public void B4_SelfDebuffAppliesThroughTheTargetsBuffManager()
    {
        StatData slime = Get<SlimeAI>("Slime").statData;
        Find("Slime").SelfDebuff("Burn", 2, 1, 3, 0.5f, 0.5f);
        Assert.Equal(4, slime.TotalAttack);
        Wait(1.02f);
        Assert.Equal(18, slime.health);
        Assert.Equal(100, Stats.health);
    }

    // A hit shows its rounded damage over the target (yellow, size 4; red, size 6 on a crit),
    // rising; it fades after 0.5 s and goes.
    [Fact]
    public void B5_DamageNumbersRiseFadeAndGo()
    {
        Play("enter HeroKnight Skeleton/SkeletonAttack");
        DamagePopup popup = Object.FindObjectOfType<DamagePopup>();
        TextMeshPro text = popup.GetComponent<TextMeshPro>();
        Assert.Equal(("5", 4f, Color.yellow), (text.text, text.fontSize, text.color));
        float y = popup.transform.position.y;
        Assert.InRange(y, 1.5f, 1.6f);
        Wait(0.6f);
        Assert.Equal(y + 1.2f, popup.transform.position.y, 1);
        Assert.InRange(text.color.a, 0.1f, 0.9f);
        Wait(0.3f);
        Assert.True(popup == null);

        StatData skeleton = Get<SkeletonAI>("Skeleton").statData;
        skeleton.CritRate = 100;
        skeleton.CritDMG = 50;
        Play("enter HeroKnight Skeleton/SkeletonAttack");
        text = Object.FindObjectOfType<DamagePopup>().GetComponent<TextMeshPro>();
        Assert.Equal(("8", 6f, Color.red), (text.text, text.fontSize, new Color(text.color.r, text.color.g, text.color.b)));
        Assert.Equal(87.5f, Stats.health);
    }
}
