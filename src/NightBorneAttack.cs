/*
 * Deals the NightBorne's stat-based damage to the player once per trigger entry, using stats taken
 * from the AI_NightBorne on a parent in Start.
 */
using UnityEngine;

public class NightBorneAttack : MonoBehaviour
{
    private StatData myStat;
    void Start()
    {
        var monster = GetComponentInParent<AI_NightBorne>();
        myStat = monster != null ? monster.statData : null;
    }

    // Trigger에 닿았을 때 처리
    void OnTriggerEnter2D(Collider2D other)
    {
        // 충돌한 객체가 플레이어인지 확인
        if (!other.CompareTag("Player")) return;

        var playerHP = other.GetComponent<Player3hp>();
        var playerStat = other.GetComponent<HeroKnight>()?.statData;
        // A player without a BuffManager takes no damage from this trigger, because it is part of
        // the reference check.
        var buffManager = other.GetComponent<BuffManager>();
        // 참조 체크
        if (playerHP == null || playerStat == null || buffManager == null || myStat == null) return;

        // 데미지 큐
        DamageManager.DealDamage(myStat, playerStat, playerHP);
    }

}
