/*
 * Applies the spider's normal damage to the player on trigger entry, using the StatData of an
 * AI_Spider found on this object or a parent.
 */
using UnityEngine;

public class SpiderAttack : MonoBehaviour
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

        // No hit lands unless the player also has a BuffManager.
        if (playerHp == null || playerStat == null || buffManager == null || myStat == null)
            return;

        DamageManager.DealDamage(myStat, playerStat, playerHp);
    }
}
