/*
 * Tests the hero's movement, combo and skill attacks, blocking, potions, death and retry by
 * playing input lines and reading its Animator, Rigidbody2D and stats, with the Slime and Boss as
 * targets. The last tests call StatData and DamageManager directly to check level bonuses,
 * clamping, level costs paid from a rune string, and damage floors and crits. The expected numbers
 * follow from a level-1 hero with attack 5, defense 5 and 100 HP, and a slime with 20 HP and
 * defense 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so it is looked up again on each use; after the retry in P10 it reads the
    /// new hero's Animator.
    /// </summary>
    static Animator Anim => Hero.GetComponent<Animator>();
    static StatData Slime => Get<SlimeAI>("Slime").statData;
    static Rigidbody2D Body(string path) => Get<Rigidbody2D>(path);

    [Fact]
    public void P1_MoveFaceJumpRoll()
    {
        Play("Left", "Left");
        // Walking speed is 4; a negative localScale.x means the hero faces left.
        Assert.Equal(-4f, Body("HeroKnight").velocity.x);
        Assert.True(Hero.transform.localScale.x < 0);
        Play("Space");
        Assert.True(UnityHost.Triggered(Anim, "Jump"));
        Assert.False(Anim.GetBool("Grounded"));
        Assert.Equal(7.5f, Body("HeroKnight").velocity.y);

        Play("LeftShift");
        Assert.True(UnityHost.Triggered(Anim, "Roll"));
        // While rolling the hero is untagged, at speed 6 instead of 4, and gets its Player tag
        // back after 0.45 s.
        Assert.Equal("Untagged", Find("HeroKnight").tag);
        Assert.Equal(-6f, Body("HeroKnight").velocity.x);
        Play("wait 0.45");
        Assert.Equal("Player", Find("HeroKnight").tag);
        Play("wait 0.117", "LeftShift"); // 35 frames: the roll (0.57 s) is over, its 0.6 s cooldown not
        Assert.False(UnityHost.Triggered(Anim, "Roll"));
        // 0.05 s more ends the 0.6 s cooldown, so the roll triggers again.
        Play("wait 0.05", "LeftShift");
        Assert.True(UnityHost.Triggered(Anim, "Roll"));

        // Both left wall sensors must touch Ground before WallSlide is set.
        Play("enter HeroKnight/WallSensor_L1 Ground", "enter HeroKnight/WallSensor_L2 Ground");
        Assert.True(Anim.GetBool("WallSlide"));
    }

    [Fact]
    public void P2_ComboAttackHitsKnocksBackAndStuns()
    {
        // 1, 2, then back to 1 after a second, 2, 3.
        foreach (int n in new[] { 1, 2, 0, 1, 2, 3 })
        {
            // The zero entry is a one-second pause that resets the combo, so the next click starts
            // again at Attack1.
            Play(n == 0 ? "wait 1" : "Mouse0", "wait 0.35");
            Assert.True(n == 0 || UnityHost.Triggered(Anim, "Attack" + n));
        }

        // Facing left, the hitbox of the animation event stands left of the hero.
        Play("wait 0.35", "Left", "Left", "event HeroKnight TriggerAttackHitbox 1");
        Assert.True(Find("HeroKnight/Player_attackHitbox").transform.position.x < Hero.transform.position.x - 0.5f);

        float x = Find("Slime").transform.position.x;
        Play("enter HeroKnight/Player_attackHitbox Slime");
        Assert.Equal(15f, Slime.health); // attack 5 - defense 0
        Assert.True(Find("Slime").transform.position.x > x);
        Play("wait 0.2");
        Assert.Equal(0f, Get<Animator>("Slime").speed); // stunned in Hurt

        // The boss loses health, but its height stays within three decimals and its animator keeps
        // speed 1: it is neither lifted nor stunned like the slime.
        StatData boss = Get<GolAI>("Boss").statData;
        float hp = boss.health, y = Find("Boss").transform.position.y;
        Play("enter HeroKnight/Player_attackHitbox Boss", "wait 0.2");
        Assert.True(boss.health < hp);
        Assert.Equal(y, Find("Boss").transform.position.y, 3);
        Assert.Equal(1f, Get<Animator>("Boss").speed);
    }

    [Fact]
    public void P3_SpecialAttackCostsHpAndDealsTwoAndAHalfAttack()
    {
        // The special attack costs 50 HP: 100 becomes 50.
        Play("F");
        Assert.Equal(50f, Stats.health);
        Assert.True(UnityHost.Triggered(Anim, "SpecialAttack"));
        // Refilling to 100 lets a later press show whether it took HP.
        Stats.ModifyHp(50);
        Play("wait 1", "F");
        Assert.Equal(100f, Stats.health); // 5 s cooldown
        Play("wait 4", "F");
        Assert.Equal(50f, Stats.health);
        Play("wait 5", "F");
        Assert.Equal(50f, Stats.health); // 50 or less is refused

        Play("enter HeroKnight/Player_attackHitbox4 Slime");
        // 20 - 2.5 x attack 5 = 7.5.
        Assert.Equal(7.5f, Slime.health);
    }

    [Fact]
    public void P4_BlockRaisesDefenseWhileHeld()
    {
        Play("Mouse1");
        Assert.True(UnityHost.Triggered(Anim, "Block"));
        Assert.True(Anim.GetBool("IdleBlock"));
        // Defense rises above the base 5 while blocking and falls back to 5 within 0.4 s of
        // release.
        Assert.True(Stats.TotalDefense > 5f);
        Play("Mouse1Up");
        Assert.False(Anim.GetBool("IdleBlock"));
        Play("wait 0.4");
        Assert.Equal(5f, Stats.TotalDefense);
    }

    [Fact]
    public void P5_WindmillSpeedsUpPullsAndDamages()
    {
        float x = Find("Slime").transform.position.x;
        Play("U", "Right");
        Assert.True(Find("HeroKnight/windMill").activeSelf);
        Assert.True(Anim.GetBool("WindMill"));
        // While the windmill is active the hero moves at 6 instead of 4.
        Assert.Equal(6f, Body("HeroKnight").velocity.x);

        // Two touches in the same moment deal damage once, and the slime is pulled to a smaller x.
        Play("stay HeroKnight/windMill Slime", "stay HeroKnight/windMill Slime");
        Assert.Equal(17.5f, Slime.health); // 0.5 x attack, once per second
        Assert.True(Find("Slime").transform.position.x < x);
        Play("wait 1.05", "stay HeroKnight/windMill Slime");
        Assert.Equal(15f, Slime.health);

        Play("wait 4", "Right");
        Assert.False(Find("HeroKnight/windMill").activeSelf);
        Assert.False(Anim.GetBool("WindMill"));
        Assert.Equal(4f, Body("HeroKnight").velocity.x);
        Play("U");
        Assert.False(Find("HeroKnight/windMill").activeSelf); // 30 s cooldown
    }

    [Fact]
    public void P6_UltimateSlashDamagesKnocksBackAndStuns()
    {
        // Entering the NPC and pressing E starts a chat, during which Q is ignored.
        Play("enter ChatNPC HeroKnight", "Mouse0", "E", "Q");   // no ultimate while chatting
        Assert.False(UnityHost.Triggered(Anim, "SpecialSlash"));
        // Space, Decline and Space close the chat; after 0.3 s Q works.
        Play("Space", "click Decline", "Space", "wait 0.3", "Q");
        Assert.True(UnityHost.Triggered(Anim, "SpecialSlash"));
        Play("wait 0.35");
        Assert.True(Find("HeroKnight/Slash").activeSelf);
        Assert.NotNull(Get<Image>("Canvas/SkillEffect").sprite);

        float x = Find("Slime").transform.position.x;
        Play("enter HeroKnight/Slash Slime", "wait 0.2");
        // 20 - 3 x 5 = 5.
        Assert.Equal(5f, Slime.health); // 3 x attack 5
        Assert.True(Find("Slime").transform.position.x > x);
        Assert.Equal(0f, Get<Animator>("Slime").speed);
        Play("wait 0.5", "Q");
        Assert.False(Find("HeroKnight/Slash").activeSelf);
        Assert.False(UnityHost.Triggered(Anim, "SpecialSlash")); // 30 s cooldown
    }

    [Fact]
    public void P7_QuickSlotUsesPotionAndHeals()
    {
        Item potion = ItemDatabase.instance.itemDB.Find(i => i.id == 1);
        Inventory.instance.AddItem(potion);
        Inventory.instance.AddItem(potion);
        Get<Player3hp>("HeroKnight").ApplyDamage(60);
        Play("drag Inventory/Slot1 QuickSlot1", "Alpha1");
        // Two potions are added and the quick slot uses one, leaving a count of 1.
        Assert.Equal(1, Inventory.instance.items.Find(i => i.item.id == 1).count);
        Play("wait 1.1");
        // 100 - 60 = 40 HP, and the potion brings it to 90 after 1.1 s.
        Assert.Equal(90f, Stats.health);
    }

    [Fact]
    public void P8_CheatKeyLevelsUp()
    {
        Play("T");
        Assert.Equal(2, Stats.level);
        Assert.Equal(120f, Stats.maxHealth);
        // One level adds 20 to maximum health and 2 to attack, from 100 and 5.
        Assert.Equal(7f, Stats.attackPower);
    }

    [Fact]
    public void P9_HpBarFollowsHealthOverMax()
    {
        Image bar = Get<Image>("Canvas/bghp_bar(Clone)/hp_bar");
        Assert.Equal(1f, bar.fillAmount);
        Get<Player3hp>("HeroKnight").ApplyDamage(60);
        Assert.Equal(0.4f, bar.fillAmount, 3);
        // The level adds 20 to current health as well, so 40 becomes 60.
        Play("T"); // 60 / 120
        Assert.Equal(0.5f, bar.fillAmount, 3);
    }

    [Fact]
    public void P10_DeathLocksControlsAndRRetriesInScene3()
    {
        HeroKnight old = Hero;
        Get<Player3hp>("HeroKnight").ApplyDamage(500);
        // 500 damage kills the hero; controls lock, so Left leaves velocity at 0.
        Assert.True(old.isControlLocked);
        Assert.True(UnityHost.Triggered(Anim, "Death"));
        Play("Left", "Left");
        Assert.Equal(0f, Body("HeroKnight").velocity.x);

        // R loads Scene-3 in place of Scene-1 with a new hero at full health, so references taken
        // before, like old, point at the dead one.
        Play("R", "wait 0.1");
        Assert.True(SceneManager.GetSceneByName("Scene-3").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Scene-1").isLoaded);
        Assert.NotSame(old, Hero);
        Assert.False(Hero.isControlLocked);
        Assert.Equal(100f, Stats.health);
    }

    // --- rules ---

    [Fact]
    public void L3_StatDataLevelBonusOnceAndClamps()
    {
        var s = new StatData { level = 3, health = 0 };
        // A second InitStats adds no bonus again: level 3 gives 140 HP, 9 attack and 6 defense,
        // and health 0 is filled to 140.
        s.InitStats();
        s.InitStats();
        Assert.Equal((140f, 120f, 9f, 6f, 140f), (s.maxHealth, s.maxMp, s.attackPower, s.defense, s.health));

        // Equipment adds 20 maximum HP, so ModifyHp clamps at 160 and at 0 on the way down.
        s.ApplyEquip(20, 0, 0, 0, 0, 0, 0, 0);
        s.ModifyHp(1000);
        Assert.Equal(160f, s.health); // TotalMaxHp with equipment
        s.ModifyHp(-1000);
        Assert.Equal(0f, s.health);

        // Raising maxHealth by 10 raises current health by 10 too.
        s.IncreaseStat("maxHealth", 10);
        Assert.Equal((150f, 10f), (s.maxHealth, s.health));
        // 2.9 levels count as 2: level 5, maxHealth 150 + 40 = 190, attack 9 + 4 = 13.
        s.IncreaseStat("level", 2.9f);
        Assert.Equal((5, 190f, 13f), (s.level, s.maxHealth, s.attackPower));
        // Health fills to 190 + 20 = 210, then the level adds 20 more.
        s.ModifyHp(1000);
        s.LevelUp();
        Assert.Equal(230f, s.health); // 210 + 20 of equipment
    }

    [Fact]
    public void L3_StatDataTryLevelUpPaysTheCostOfTheLevel()
    {
        // 10, x1.2 rounded up each level, x3 at every tenth: level 11 costs 174.
        var s = new StatData { level = 11, rune = "173" };
        s.InitStats();
        s.health = 50;
        // 173 runes are one short of 174, so level and rune stay unchanged.
        Assert.False(s.TryLevelUp());
        Assert.Equal((11, "173"), (s.level, s.rune));
        // This total is beyond the range of long; paying 174 leaves exactly 10^20, and health
        // gains 20 with the level: 50 becomes 70.
        s.rune = "100000000000000000174";
        Assert.True(s.TryLevelUp());
        Assert.Equal((12, "100000000000000000000", 70f), (s.level, s.rune, s.health));
    }

    [Fact]
    public void DamageManager_FloorOfOneAndCertainCrits()
    {
        StatData target = Slime;
        Player3hp hp = Get<Player3hp>("Slime");
        target.maxHealth = target.health = 1000;
        target.defense = 50;
        var weak = new StatData { attackPower = 5, CritRate = 100, CritDMG = 50 };
        // Defense 50 exceeds attack 5, so all three calls deal the minimum of 1 even with a
        // certain crit: 1000 becomes 997.
        DamageManager.DealDamage(weak, target, hp);
        DamageManager.PP_DealDamage(weak, target, hp, 2);
        DamageManager.SpecialDamage(weak, 20, target, hp);
        Assert.Equal(997f, target.health); // 1 each

        target.defense = 0;
        var strong = new StatData { attackPower = 20, CritRate = 100, CritDMG = 50 };
        DamageManager.DealDamage(strong, target, hp);
        Assert.Equal(967f, target.health); // 20 x 1.5
        strong.CritRate = 0;
        DamageManager.DealDamage(strong, target, hp);
        Assert.Equal(947f, target.health);
    }
}
