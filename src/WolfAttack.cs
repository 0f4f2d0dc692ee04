/*
 * Applies the dark wolf's damage to the player on trigger entry, using StatData from an
 * AI_DarkWolf on this object or a parent.
 */
using UnityEngine;

public class WolfAttack : MonoBehaviour
{
    private StatData myStat;

    void Start()
    {
        var parentAI = GetComponentInParent<AI_DarkWolf>();
        // Stays null without an AI_DarkWolf, and then no hit ever lands.
        myStat = parentAI?.statData;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        var playerHp = other.GetComponent<Player3hp>();
        var playerStat = other.GetComponent<HeroKnight>()?.statData;
        var buffManager = other.GetComponent<BuffManager>();

        if (playerHp == null || playerStat == null || buffManager == null || myStat == null)
            return;

        DamageManager.DealDamage(myStat, playerStat, playerHp);
    }
}
