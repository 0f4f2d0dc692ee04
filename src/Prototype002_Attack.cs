/*
 * Deals Prototype002's stat-based damage to the player on each trigger entry, using StatData read
 * once in Start from the Prototype002_AI on a parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prototype002_Attack : MonoBehaviour
{
    private StatData myStatData;
    public float resetDelay = 1.5f;
    public int damage = 33;
    private bool canDamage = true;

    void Start()
    {
        Prototype002_AI ai = GetComponentInParent<Prototype002_AI>();
        if (ai != null)
        {
            myStatData = ai.statData;
        }
        else
        {
            Debug.LogWarning("Prototype002_AI 컴포넌트를 찾을 수 없습니다!");
        }
    }

    void OnEnable()
    {
        canDamage = true;
        Debug.Log("오브젝트가 켜졌습니다!");
    }

    private IEnumerator ResetCanDamage()
    {
        yield return new WaitForSeconds(resetDelay);
        canDamage = true;
        Debug.Log("다시 데미지 줄 수 있음!");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Player3hp enemyHealth = other.GetComponent<Player3hp>();
            StatData other_stat = other.GetComponent<HeroKnight>()?.statData;
            // The hit lands on every entry, with no cooldown check. If the parent AI was not
            // found, myStatData stays null and every entry only logs the warning.
            if (enemyHealth != null && other_stat != null && myStatData != null)
            {
                Debug.Log("플레이어 충돌 감지!");
                DamageManager.DealDamage(myStatData, other_stat, enemyHealth);
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp가 없어 데미지를 줄 수 없습니다!");
            }
        }
    }
}
