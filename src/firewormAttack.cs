/*
 * On each player entry into this trigger, deals damage from the stats of the AI_FireWorm on a
 * parent, then adds 50 to the player's Burn gauge through BuffManager.
 */
using UnityEngine;

public class firewormAttack : MonoBehaviour // ce 불 붙음
{
    private StatData myStat;
    void Start()
    {
        var monster = GetComponentInParent<AI_FireWorm>();
        myStat = monster != null ? monster.statData : null;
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
        DamageManager.DealDamage(myStat, playerStat, playerHP);

        // 디버프 적용
        // 불이 붙습니다
        string type = "Burn";
        // The gauge is raised only when the damage step ran, because both sit behind the same
        // reference check.
        float amt = 50f;
        buffManager.AddDebuffGauge(type, amt);
        // The gauge is read back after the add only so the log can show it.
        float val = buffManager.GetGauge(type);
        Debug.Log($"[Bringer_man_Attackx] {type} 게이지 +{amt} → 현재: {val}");
    }
}
