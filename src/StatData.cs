/*
 * Holds the stats of a player or monster. It combines base values, equipment flat and percent
 * bonuses, and buffs into the Total properties. Level growth is applied through appLevel, so only
 * levels not yet counted add stats. Rune is kept as an integer string and spent by TryLevelUp. For
 * players, health changes are passed on to heroKnight.
 */
using System;
using System.Numerics;
using UnityEngine;

[Serializable]
public class StatData
{
    public string enemyCode = "NONE"; // 몬스터는 이 필드를 사용

    [Header("기본 스탯")]
    public int level = 1;
    public float maxHealth = 100;
    public float health = 100f;
    public float maxMp = 100;
    public float mp = 100f;
    public float attackPower = 5;
    public float defense = 5;
    public float moveSpeed = 5f;
    [Header("치명타 스탯(%)")]
    public float CritRate;
    public float CritDMG;

    [Header("재화 및 경험치")]
    public string rune = "0";

    [Header("장비 추가 고정 스탯")]
    public float equipAttack = 0f;
    public float equipDefense = 0f;
    public float equipMaxHp = 0f;

    [Header("장비 추가 스탯(%)")]
    public float equipHpPercent = 0f;
    public float equipAtkPercent = 0f;
    public float equipDefPercent = 0f;


    public float equipCritRate = 0f;
    public float equipCritDmg = 0f;

    [Header("버프 보너스")]
    public float buffAttack;
    public float buffDefense;

    /// <summary>
    /// The level whose growth is already applied. It starts at 1, so the first LevelBonus grants
    /// growth for every level above 1.
    /// </summary>
    private int appLevel = 1;

    [Header("최종 계산 스탯 (접기/펼치기)")]
    public bool showFinalStats = false;

    /// <summary>
    /// Flat bonuses are added before the percent bonus, and buffs after it. For example, base 100
    /// plus 20 equipment at 10% gives 132. Attack 5 plus 5 at 20%, plus a buff of 3, gives 15.
    /// </summary>
    public float TotalMaxHp => (maxHealth + equipMaxHp) * (1 + equipHpPercent / 100f);
    public float TotalAttack => (attackPower + equipAttack) * (1 + equipAtkPercent / 100f) + buffAttack;
    public float TotalDefense => (defense + equipDefense) * (1 + equipDefPercent / 100f) + buffDefense;
    public float TotalCritRate => CritRate + equipCritRate;
    public float TotalCritDmg => CritDMG + equipCritDmg;
    public float TotalMaxMp => maxMp;
    public bool isPlayer;
    public HeroKnight heroKnight;

    public int EquipedWeapon = -1;
    public int EquipedHead = -1;
    public int EquipedChest = -1;
    public int EquipedLeg = -1;
    public int EquipedFoot = -1;
    public int EquipedEtc = -1;


    // 초기화
    public void InitStats()
    {
        LevelBonus();
        // An empty health or MP value is refilled to the base maximum, not the equipment-inclusive
        // total.
        if (health <= 0f)
            health = maxHealth;
        if (mp <= 0f)
            mp = maxMp;
    }

    // 보너스 적용
    public void LevelBonus()
    {
        // For example, level 5 with appLevel 1 adds 4 levels of growth: +80 HP, +40 MP, +8 attack
        // and +2 defense. A second call then adds nothing.
        int checkValue = (level - appLevel);
        if (checkValue <= 0)
            return;
        maxHealth += 20 * checkValue;
        maxMp += 10 * checkValue;
        attackPower += 2 * checkValue;
        defense += 0.5f * checkValue;
        appLevel = level;
    }

    public string GetOwnerName()
    {
        if (isPlayer && heroKnight != null)
            return heroKnight.gameObject.name;
        else if (!isPlayer)
            return "몬스터";
        return "플레이어";
    }

    public void ModifyHp(float amount)
    {
        health += amount;
        // Clamped to the equipment-inclusive maximum.
        health = Mathf.Clamp(health, 0, TotalMaxHp);
        Debug.Log($"[StatData] 체력 변경: {amount} → 현재 체력: {health}/{TotalMaxHp}");
        if (heroKnight == null)
            Debug.Log("[HeroKnight]를 인식하지 못했습니다.");
        if (isPlayer && heroKnight != null)
        {
            heroKnight.HpUpdate(health, TotalMaxHp);
        }
    }

    public void ModifyMp(float amount)
    {
        mp += amount;
        mp = Mathf.Clamp(mp, 0, maxMp);
        Debug.Log($"[StatData] 마나 변경: {amount} → {mp}/{maxMp}");
    }

    public void IncreaseStat(string statName, float amount)
    {
        switch (statName)
        {
            case "level":
                // The amount is truncated to a whole number of levels. Names not listed are
                // ignored.
                level += (int)amount;
                LevelBonus();
                break;
            case "maxHealth":
                maxHealth += amount;
                // Raising maximum health also heals by the same amount.
                ModifyHp(amount);
                break;
            case "maxMp":
                maxMp += amount;
                ModifyMp(amount);
                break;
            case "attackPower":
                attackPower += amount;
                break;
            case "defense":
                defense += amount;
                break;
        }
    }

    //장비적용함수
    public void ApplyEquip(
        float flatHp, float flatAtk, float flatDef,
        float percentHp, float percentAtk, float percentDef,
        float critRate, float critDmg,
         string type = "unknown", int code = -1)
    {
        // Bonuses only accumulate. Taking them off needs the same values passed again as
        // negatives.
        equipMaxHp += flatHp;
        equipAttack += flatAtk;
        equipDefense += flatDef;

        equipHpPercent += percentHp;
        equipAtkPercent += percentAtk;
        equipDefPercent += percentDef;

        equipCritRate += critRate;
        equipCritDmg += critDmg;
        float buffHp = TotalMaxHp;
        // Lowering the maximum cuts current health, but raising it does not heal.
        health = Mathf.Clamp(health, 0, buffHp);
        heroKnight?.HpUpdate(health, buffHp);
        Debug.Log($"[StatData] 장비 적용 → 체력{flatHp} / 공{flatAtk} / 방{flatDef} / 체%{percentHp}% / 공%{percentAtk}% / 방%{percentDef}% / 치확{critRate}% / 치피{critDmg}%");
    }

    /// <summary>
    /// Starts at 10 and multiplies by 1.2 per level, or by 3 at every tenth level, rounding up at
    /// each step. Level 1 needs 10, level 2 needs 12, and level 3 needs ceil(14.4) = 15.
    /// </summary>
    public int GetRequiredRune()
    {
        float required = 10f;
        for (int i = 1; i < level; i++)
        {
            float multiplier = (i % 10 == 0) ? 3f : 1.2f;
            required *= multiplier;
            required = Mathf.Ceil(required);
        }
        return Mathf.CeilToInt(required);
    }

    public bool TryLevelUp()
    {
        // The rune string must parse. The cost is deducted before the level is raised.
        BigInteger current = BigInteger.Parse(rune);
        BigInteger requiredBig = (new BigInteger(GetRequiredRune()));

        if (current >= requiredBig)
        {
            current -= requiredBig;
            rune = current.ToString();

            LevelUp();

            Debug.Log($"[LevelUp] Lv.{level} 달성! 사용 룬: {requiredBig}, 남은 룬: {rune}");
            return true;
        }
        else
        {
            Debug.LogWarning("[LevelUp] 룬이 부족합니다!");
            return false;
        }
    }

    public void LevelUp()
    {
        level++;
        // The old base maximums are captured so the increases equal one level's growth: 20 HP and
        // 10 MP when appLevel was in step.
        float oldMaxHp = maxHealth;
        float oldMaxMp = maxMp;

        LevelBonus();

        float deltaHp = maxHealth - oldMaxHp;
        float deltaMp = maxMp - oldMaxMp;

        // Current health and MP rise by the same amount as their base maximums; health is clamped
        // to the equipment-inclusive maximum, as ModifyHp does.
        health = Mathf.Clamp(health + deltaHp, 0, TotalMaxHp);
        mp = Mathf.Clamp(mp + deltaMp, 0, maxMp);

        Debug.Log($"[StatData] 레벨업! Lv.{level} → 체력 +{deltaHp}, 마나 +{deltaMp} → {health}/{maxHealth}, 공격력: {TotalAttack}, 방어력: {TotalDefense}");
    }
}
