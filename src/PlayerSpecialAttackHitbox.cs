/*
 * Deals special-attack damage to monsters entering this trigger: 2.5 × the hero's TotalAttack,
 * passed to DamageManager.SpecialDamage. StatData comes from the parent HeroKnight in Start.
 * Targets are filtered as in the normal hitbox, but there is no knockback or stun.
 */
using UnityEngine;

public class PlayerSpecialAttackHitbox : MonoBehaviour
{
    private StatData myStatData;

    private void Start()
    {
        HeroKnight heroKnight = GetComponentInParent<HeroKnight>();
        if (heroKnight != null)
        {
            myStatData = heroKnight.statData;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("monster")) return;

        IEnemy enemy = other.GetComponent<IEnemy>();
        if (enemy == null) return;

        Debug.Log(enemy);

        StatData targetStat = enemy.GetStatData();
        Player3hp targetHp = enemy.GetHpComponent();

        if (targetStat != null && targetHp != null && myStatData != null)
        {
            // 특수 데미지 처리
            float damage = myStatData.TotalAttack * 2.5f;
            // With TotalAttack 20, the damage passed here is 50.
            DamageManager.SpecialDamage(myStatData, damage, targetStat, targetHp);

            Debug.Log($"[PlayerAttackHitbox] 적 명중!");
        }
        else
        {
            if (targetStat == null) Debug.Log("타겟 스탯 null");
            else if (targetHp == null) Debug.Log("에너미 Hp null");
            else if (myStatData == null) Debug.Log("myStatData null");
            else Debug.Log("??? 몰루");
        }
    }
}
