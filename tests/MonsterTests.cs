using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MonsterTests : GameTest
{
    // The hero stands dx from the named object (monsters stand on the ground, 12 apart).
    static Transform Near(string name, float dx)
    {
        Transform t = Find(name).transform;
        Hero.transform.position = new Vector3(t.position.x + dx, 0, 0);
        return t;
    }

    static bool Set(Animator a, string[] names) => names.Count(n => a.GetBool(n) | UnityHost.Triggered(a, n)) > 0;

    // Inside the detect range the monster walks to the player; inside its attack range it attacks
    // (bools or triggers), and not again before its cooldown: an awaited attack (1 s of wall clock,
    // cooldown 0 here) starts no other while it runs.
    [Theory]
    [InlineData("Slime", 0, "Attack")]
    [InlineData("EliteSlime", 0, "Attack")]
    [InlineData("Skeleton", 0, "Attack")]
    [InlineData("Gol", 0, "Attack1", "Attack2", "Attack3")]
    [InlineData("NewGolem", 0, "Attack1", "Attack2")]
    [InlineData("Prototype002", 0, "Attack2")]
    [InlineData("Spider", 2, "Attack1", "Attack2")]
    [InlineData("DarkWolf", 1.5f, "Attack")]
    [InlineData("FireWorm", 3, "Attack")]
    [InlineData("NightBorne", 2, "Attack")]
    public void M1_MonstersChaseAndAttack(string name, float cooldown, params string[] attacks)
    {
        Transform m = Near(name, -4.5f);
        Animator anim = m.GetComponent<Animator>();
        float x = m.position.x;
        Wait(0.1f);
        Assert.True(m.position.x < x - 0.1f && m.localScale.x < 0);
        Assert.True(anim.GetBool("Detect") || UnityHost.Triggered(anim, "Move"));
        Assert.False(Set(anim, attacks));

        Near(name, -1);
        Play("wait 0.02");
        Assert.True(Set(anim, attacks));
        if (cooldown == 0)
        {
            foreach (string a in attacks) anim.SetBool(a, false);
            Wait(0.5f);
            Assert.False(Set(anim, attacks));
            return;
        }
        Wait(cooldown - 0.2f);
        Assert.False(Set(anim, attacks));
        Wait(0.3f);
        Assert.True(Set(anim, attacks));
    }

    [Fact]
    public void M1_EliteSlimeSuperJumpEndsInEarthquake()
    {
        Near("EliteSlime", -1);
        GameObject quake = Find("EliteSlime/Earthquake");
        Animator slime = Get<Animator>("EliteSlime");
        Play("play EliteSlime SuperJump Up");
        // The normal attack awaits 1 s of wall clock (later on a busy machine); the super jump comes after it.
        Runner.RealTime = true;
        int n = 0;
        while (!slime.GetBool("SpecialAttack") && ++n < 180) Play("wait 0.02");
        Runner.RealTime = false;
        Assert.True(slime.GetBool("SpecialAttack"));
        n = 0;
        while (!quake.activeSelf && ++n < 300) Play("wait 0.02");
        Assert.True(quake.activeSelf);
        Assert.True(n > 60);
        Assert.False(slime.GetBool("Attack")); // none within the awaited jump
        Wait(0.6f);
        Assert.False(quake.activeSelf);
    }

    [Fact]
    public void M1_Prototype002SummonsTentacleUnderPlayer()
    {
        Near("Prototype002", -3);
        GameObject tentacle = Find("Prototype002/Tentacle");
        Play("wait 0.02");
        Assert.True(UnityHost.Triggered(Get<Animator>("Prototype002"), "Attack2"));
        Runner.RealTime = true;
        int n = 0;
        while (!tentacle.activeSelf && ++n < 240) Play("wait 0.02");
        Runner.RealTime = false;
        Assert.True(tentacle.activeSelf);
        Assert.Equal(Hero.transform.position.x, tentacle.transform.position.x, 3);
    }

    // Each hitbox hurts the touching player by the monster's stats (attack - defense 5) or its
    // fixed damage; the spider's second bite and the worm's fire add 50 to a gauge.
    [Theory]
    [InlineData("stay", "Slime", 3)]
    [InlineData("stay", "EliteSlime", 7)]
    [InlineData("stay", "EliteSlime/Earthquake", 7)]
    [InlineData("enter", "Skeleton/SkeletonAttack", 5)]
    [InlineData("stay", "Gol/Gol_Attack", 10)]
    [InlineData("stay", "Boss/Gol_Boos_Attackx", 20)]
    [InlineData("enter", "NewGolem/NewGolemAttack", 8)]
    [InlineData("enter", "NewGolem/NewGolemStoneAttack", 14.5f)]
    [InlineData("enter", "NightBorne/NightBorneAttack", 11)]
    [InlineData("enter", "DarkWolf/WolfAttack", 8)]
    [InlineData("enter", "Spider/SpiderAttack", 7)]
    [InlineData("enter", "Spider/SpiderAttack2", 7, "Poison")]
    [InlineData("enter", "FireWorm/firewormAttack", 8, "Burn")]
    [InlineData("enter", "Prototype002/Prototype002_Attack", 10)]
    [InlineData("enter", "Prototype002/Tentacle", 17.5f)]
    [InlineData("enter", "DarkSpell", 11)]
    public void M2_MonsterHitboxesHurtThePlayer(string touch, string hitbox, float damage, string gauge = null)
    {
        GameObject box = Find(hitbox);
        if (!box.activeSelf) { box.SetActive(true); Play("wait 0.02"); }
        Play($"{touch} HeroKnight {hitbox}");
        Assert.Equal(100 - damage, Stats.health, 3);
        if (gauge != null) Assert.Equal(50, Get<BuffManager>("HeroKnight").GetGauge(gauge));
    }

    // The fireball flies along the worm's facing until 10 units, the worm turning, or a hit.
    [Fact]
    public void M3_FireballFliesAlongItsWormsFacing()
    {
        GameObject ball = Find("FireWorm/Fireball");
        float x = ball.transform.position.x;
        Wait(1);
        Assert.Equal(x - 2, ball.transform.position.x, 1);
        Wait(4.1f);
        Assert.False(ball.activeSelf);
        Assert.Equal(1, ball.transform.localPosition.x, 3);

        ball.SetActive(true);
        Near("FireWorm", 3);
        Play("wait 0.02");
        Assert.True(Find("FireWorm").transform.localScale.x > 0);
        Assert.False(ball.activeSelf);

        Hero.transform.position = Vector3.zero;
        Play("wait 0.02");
        ball.SetActive(true);
        Play("enter HeroKnight FireWorm/Fireball");
        x = ball.transform.position.x;
        Wait(0.5f);
        Assert.True(UnityHost.Triggered(ball.GetComponent<Animator>(), "boom"));
        Assert.Equal(x, ball.transform.position.x);
    }

    // A stunned monster does not chase; its animation freezes at freezeAtProgress of Hurt.
    [Fact]
    public void M4_StunStopsTheMonsterForItsDuration()
    {
        Transform wolf = Near("DarkWolf", -3);
        Animator anim = wolf.GetComponent<Animator>();
        float x = wolf.position.x;
        wolf.GetComponent<AI_DarkWolf>().ApplyStun(1);
        Wait(0.5f);
        Assert.Equal(x, wolf.position.x);
        Assert.Equal(0, anim.speed);
        Wait(0.6f);
        Assert.Equal(1, anim.speed);
        Assert.True(wolf.position.x < x - 0.2f);
    }

    // A kill counts for the quest and pays runes; while Death plays the monster neither moves nor
    // attacks (the player beside it); then it goes, drops its table's item and comes back at its
    // spawn with full health after 10 s; the boss stays gone.
    [Fact]
    public void M5_MonsterDeathPaysDropsAndRespawns()
    {
        QuestData quest = QuestManager.Instance.RequestQuest(1);
        QuestManager.Instance.AcceptQuestData(quest);
        GameObject slime = Near("Slime", -1).gameObject;
        Vector3 spawn = slime.transform.position;
        int jellies = Object.FindObjectsOfType<FieldItems>().Count(f => f.item.id == 100);
        Stats.attackPower = 100;
        Play("enter HeroKnight/Player_attackHitbox Slime", "enter HeroKnight/Player_attackHitbox Boss");
        Assert.Equal(1, quest.killTargets[0].currentKill);
        Assert.Equal("4", Stats.rune);
        Assert.True(UnityHost.Triggered(slime.GetComponent<Animator>(), "Death"));
        float x = slime.transform.position.x;
        Wait(0.9f);
        Assert.True(slime.activeSelf);
        Assert.Equal(x, slime.transform.position.x);
        Assert.False(slime.GetComponent<Animator>().GetBool("Attack"));
        Wait(0.6f);
        Assert.False(slime.activeSelf || Find("Boss").activeSelf);
        Assert.Equal(jellies + 1, Object.FindObjectsOfType<FieldItems>().Count(f => f.item.id == 100));
        Assert.NotEqual(spawn, slime.transform.position);
        Wait(10);
        Assert.True(slime.activeSelf);
        Assert.Equal(spawn, slime.transform.position);
        Assert.Equal(20, slime.GetComponent<SlimeAI>().statData.health);
        Assert.False(Find("Boss").activeSelf);
    }

    // EnemyHpBar follows the monster's health; the boss's bar, icon and name show only while the
    // player is inside its circle ranges.
    [Fact]
    public void M6_HpBarsFollowHealthAndTheBossBarShowsInRange()
    {
        UnityEngine.UI.Image bar = Get<UnityEngine.UI.Image>("Canvas/SlimeHpBar(Clone)/hp_bar");
        Play("enter HeroKnight/Player_attackHitbox Slime");
        Assert.Equal(0.75f, bar.fillAmount, 3);
        GameObject[] boss = { Find("Canvas/BossHpBar(Clone)"), Find("Canvas/BossNameText"), Find("Canvas/BossImage") };
        Assert.DoesNotContain(boss, b => b.activeSelf);
        Near("Boss", -6);
        Play("enter HeroKnight/Player_attackHitbox Boss");
        Assert.All(boss, b => Assert.True(b.activeSelf));
        Assert.Equal("Golem King", boss[1].GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(0.95f, Get<UnityEngine.UI.Image>("Canvas/BossHpBar(Clone)/hp_bar").fillAmount, 3);
    }

    // The lens widens while the boss is inside the arena's range and narrows once it is lured out.
    [Fact]
    public void M7_BossCameraWidensWhileTheBossIsInTheArena()
    {
        CinemachineVirtualCamera cam = Get<CinemachineVirtualCamera>("Player Camera");
        Assert.Equal(10, cam.m_Lens.OrthographicSize);
        for (int i = 0; i < 12 && Find("Boss").transform.position.x > 121; i++)
        {
            Near("Boss", -7);
            Wait(0.5f);
        }
        Assert.Equal(5, cam.m_Lens.OrthographicSize);
    }

    // The portal shows once the boss (carrying "TutorialClear") is gone; touching it moves the
    // player and loads the next map beside the Player scene.
    [Fact]
    public void M8_PortalOpensAfterTheBossAndLeadsToTheNextMap()
    {
        GameObject portal = Find("PortalGate/Portal");
        Assert.False(portal.activeSelf);
        Stats.attackPower = 100;
        Play("enter HeroKnight/Player_attackHitbox Boss");
        Wait(1.5f);
        Assert.True(portal.activeSelf);
        Near("PortalGate", -0.5f);
        Play("enter HeroKnight PortalGate/Portal");
        Assert.Equal(0, Hero.transform.position.x);
        Assert.True(SceneManager.GetSceneByName("Scene-2").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Scene-1").isLoaded);
    }

    // The reward of a kill by level: x1.1 on each multiple of 3 and x1.5 on each of 10 below it;
    // from 200 the sum of the lower levels plus 1078000 (1578000 from 300, 2078000 from 400) per
    // level; 500 and above a flat 500000000.
    [Theory]
    [InlineData(4, 3)]
    [InlineData(11, 4)]
    [InlineData(200, 24537868)]
    [InlineData(400, 291595424)]
    [InlineData(500, 500000000)]
    [InlineData(500, 500000000, "2000000000")]   // past int
    public void RuneRewardFollowsTheMonstersLevelTier(int level, int reward, string rune = "0")
    {
        Get<SlimeAI>("Slime").statData.level = level;
        Stats.rune = rune;
        Stats.attackPower = 1000;
        Play("enter HeroKnight/Player_attackHitbox Slime");
        Assert.Equal((long.Parse(rune) + reward).ToString(), Stats.rune);
    }

    // A range is centered at the monster plus its offset: a circle holds what lies within its
    // radius, a box what lies within boxSize around the center.
    [Theory]
    [InlineData(0, 12.9f, 0, true)]
    [InlineData(0, 8.9f, 0, false)]
    [InlineData(0, 11, 2.1f, false)]
    [InlineData(1, 12.9f, 0.9f, true)]
    [InlineData(1, 13.1f, 0, false)]
    [InlineData(1, 9.1f, -1.1f, false)]
    public void MonsterAreaChecksCirclesAndBoxesAroundTheOffsetCenter(int shape, float x, float y, bool inside)
    {
        MonsterArea area = Get<MonsterArea>("Slime");
        var range = new MonsterArea.DetectionRange { name = "DetectArea", detect = (MonsterArea.DetectionRange.detectType)shape,
            radius = 2, offset = new Vector2(1, 0), boxSize = new Vector2(4, 2) };
        area.detectionRanges = new System.Collections.Generic.List<MonsterArea.DetectionRange> { range };
        Vector2 monster = new Vector2(10, 0), player = new Vector2(x, y);
        Assert.Equal(inside, area.IsPlayerInDetectRange(monster, player));
        Assert.Equal(inside, range.Contains(monster, player));
        Assert.Equal(inside, area.GetDistanceToPlayer("DetectArea", monster, player) <= 2);
    }
}
