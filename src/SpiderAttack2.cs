/*
 * Spider attack that damages the player on trigger entry and adds 50 to their Poison debuff gauge
 * through BuffManager, then logs the resulting gauge.
 */
using UnityEngine;

public class SpiderAttack2 : MonoBehaviour
{
    private StatData myStat;

    void Start()
    {
        var parentAI = GetComponentInParent<AI_Spider>();
        myStat = parentAI?.statData;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        var playerHp = other.GetComponent<Player3hp>();
        var playerStat = other.GetComponent<HeroKnight>()?.statData;
        var buffManager = other.GetComponent<BuffManager>();

        // Any missing piece, including the BuffManager needed for the debuff, stops the hit
        // entirely.
        if (playerHp == null || playerStat == null || buffManager == null || myStat == null)
            return;

        DamageManager.DealDamage(myStat, playerStat, playerHp);

        // 디버프 게이지 누적
        string debuff = "Poison";
        float amount = 50f;

        buffManager.AddDebuffGauge(debuff, amount);

        // Read back after adding, so the log shows the new total.
        float current = buffManager.GetGauge(debuff);
        Debug.Log($"[Bringer_man_Attackx] {debuff} 게이지 +{amount} → 현재: {current}");
    }
}
