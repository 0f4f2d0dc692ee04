/*
 * Deals a scaled hit from the golem's stats each time the player enters this trigger, passing
 * coefficient to DamageManager.PP_DealDamage. The stats come from the NewGolemAI on a parent.
 */
using UnityEngine;

public class NewGolemStoneAttack : MonoBehaviour
{
    private StatData myStat;
    [Header("데미지 계수 (데미지 x 계수)")]
    public float coefficient;
    void Start()
    {
        var monster = GetComponentInParent<NewGolemAI>();
        myStat = monster != null ? monster.statData : null;
        // A zero or negative value becomes 1, so an unset coefficient of 0 applies a multiplier of
        // 1.
        if (coefficient <= 0) coefficient = 1f;
    }
    // Trigger에 닿았을 때 처리
    void OnTriggerEnter2D(Collider2D other)
    {
        // 충돌한 객체가 플레이어인지 확인
        if (!other.CompareTag("Player")) return;

        var playerHP = other.GetComponent<Player3hp>();
        var playerStat = other.GetComponent<HeroKnight>()?.statData;
        var buffManager = other.GetComponent<BuffManager>();
        // 참조 체크
        if (playerHP == null || playerStat == null || buffManager == null || myStat == null) return;

        // 데미지 큐
        DamageManager.PP_DealDamage(myStat, playerStat, playerHP, coefficient);
    }

}
