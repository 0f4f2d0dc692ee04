using UnityEngine;

/// <summary>
/// Shared damage formulas: damage is attack minus defense, a crit multiplies by 1 + critDmg/100,
/// and the result is never below 1.
/// </summary>
public static class DamageManager
{
    public static void DealDamage(StatData attackerStat, StatData defenderStat, Player3hp defenderHp)
    {
        // 피해량 계산
        float baseDamage = attackerStat.TotalAttack;
        float defense = defenderStat.TotalDefense;
        float critRate = attackerStat.TotalCritRate;
        // Crit damage is stored in percent, e.g. 50 becomes 0.5, so a crit on 20 damage deals 30.
        float critDmg = attackerStat.TotalCritDmg / 100;
        // 데미지는 기본공격판정에 기반하여 작동되도록 한다.
        float damage = baseDamage - defense;
        float FinalDamage = damage;

        bool isCritical = false;

        // 치명타로 인한 피해량 보너스 
        if (Random.value * 100 < critRate)
        {
            isCritical = true;
            FinalDamage = FinalDamage + FinalDamage * critDmg;
            // A crit damage of zero or less falls back to plain damage, but the hit is still
            // marked critical for the popup.
            if (critDmg <= 0)
            {
                FinalDamage = damage;
            }
            Debug.Log("치명타 데미지: " + FinalDamage);

        }
        else
        {
            Debug.Log("기본 데미지: " + FinalDamage);
        }

        // Floor of 1, e.g. attack 10 against defense 15 gives -5, which becomes 1.
        if (FinalDamage <= 0)
        {
            // 최소 데미지 적용,
            FinalDamage = 1;
        }
        defenderHp.ApplyDamage(FinalDamage);
        ShowDamagePopup(defenderHp, FinalDamage, isCritical);
    }

    // 방어력을 무시하고 고정된 양만큼 데미지를 입힌다.
    public static void DealFixedDamage(float fixedAmount, StatData defenderStat, Player3hp defenderHp)
    {
        // Defense is not used; the only change is the floor of 1.
        float FinalDamage = fixedAmount;

        // 최소 데미지 1은 보장
        if (FinalDamage <= 0)
        {
            FinalDamage = 1;
        }

        Debug.Log($"[DamageManager] 고정 피해: {FinalDamage}");
        defenderHp.ApplyDamage(FinalDamage);
        ShowDamagePopup(defenderHp, FinalDamage, false);
    }

    /// <summary>
    /// 스킬 계수가 적용된 피해량을 계산합니다.
    /// </summary>
    /// <param name="attackerStat">공격자 스탯</param>
    /// <param name="defenderStat">방어자 스탯</param>
    /// <param name="defenderHp">방어자 체력</param>
    /// <param name="coefficient">스킬 계수 (예: 1.2는 120%)</param>
    public static void PP_DealDamage(StatData attackerStat, StatData defenderStat, Player3hp defenderHp, float coefficient)
    {
        // 데미지는 스킬 계수와 일반 공격 데미지 계산식을 사용한다.
        float baseDamage = attackerStat.TotalAttack * coefficient;
        float defense = defenderStat.TotalDefense;
        float critRate = attackerStat.TotalCritRate;
        float critDmg = attackerStat.TotalCritDmg / 100;

        float damage = baseDamage - defense;
        float FinalDamage = damage;
        bool isCritical = false;

        // 치명타로 인한 피해량 보너스 
        if (Random.value * 100 < critRate)
        {
            isCritical = true;
            FinalDamage = FinalDamage + FinalDamage * critDmg;
            if (critDmg <= 0)
            {
                FinalDamage = damage;
            }
        }

        if (FinalDamage <= 0)
        {
            // 최소 데미지 적용,
            FinalDamage = 1;
        }
        defenderHp.ApplyDamage(FinalDamage);
        ShowDamagePopup(defenderHp, FinalDamage, isCritical);
    }

    /// <summary>
    /// 특수 기술 피해량 계산
    /// 예) 공중펀치 발동
    /// </summary>
    /// <param name="attackerStat">공격자 스탯 (치명타 판정용)</param>
    /// <param name="attackPower">기술의 공격력</param>
    /// <param name="defenderStat">방어자 스탯</param>
    /// <param name="defenderHp">방어자 체력</param>
    public static void SpecialDamage(StatData attackerStat, float attackPower, StatData defenderStat, Player3hp defenderHp)
    {
        // The skill's own power replaces attack; the attacker's stats only drive the crit roll.
        float baseDamage = attackPower;
        float defense = defenderStat.TotalDefense;
        float critRate = attackerStat.TotalCritRate;
        float critDmg = attackerStat.TotalCritDmg / 100;
        float damage = baseDamage - defense;
        float FinalDamage = damage;
        bool isCritical = false;

        // 치명타로 인한 피해량 보너스 
        if (Random.value * 100 < critRate)
        {
            isCritical = true;
            FinalDamage = FinalDamage + FinalDamage * critDmg;
            if (critDmg <= 0)
            {
                FinalDamage = damage;
            }
        }

        if (FinalDamage <= 0)
        {
            // 최소 데미지 적용,
            FinalDamage = 1;
        }
        defenderHp.ApplyDamage(FinalDamage);
        ShowDamagePopup(defenderHp, FinalDamage, isCritical);
    }

    private static void ShowDamagePopup(Player3hp target, float damage, bool isCritical)
    {
        // A small sideways jitter keeps popups from several hits from stacking exactly.
        Vector3 randomOffset = new Vector3(Random.Range(-0.2f, 0.2f), 0.5f, 0f);
        DamagePopup.Create(target.transform.position + Vector3.up + randomOffset, damage, isCritical);
    }
}
