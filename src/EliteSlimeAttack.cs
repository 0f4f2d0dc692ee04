/*
 * Deals the elite slime's stat-based damage to the player on contact, through either a collision
 * or a trigger. The stats come from the EliteSlimeAI on this object or its parent. Both paths
 * share one canDamage flag, so a hit from either blocks both for resetDelay seconds, after which
 * ResetCanDamage reopens it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EliteSlimeAttack : MonoBehaviour
{

    private StatData myStatData;
    public float resetDelay = 1.5f;
    private bool canDamage = true;

    void Start()
    {
        // The component on this object is checked first, then the parent's. statData is read into
        // myStatData only once, here.
        EliteSlimeAI ai = GetComponent<EliteSlimeAI>();
        if (ai != null)
        {
            myStatData = ai.statData;
        }
        else
        {
            if (ai == null)
            {
                EliteSlimeAI getAI = GetComponentInParent<EliteSlimeAI>();
                myStatData = getAI.statData;
            }
            else
            {
                Debug.LogWarning("SlimeAI 컴포넌트를 찾을 수 없습니다!");
            }
        }
    }
    void OnEnable()
    {
        // Re-arming on enable matters because a ResetCanDamage coroutine stops when the object is
        // deactivated, which would otherwise leave canDamage false.
        canDamage = true;
        Debug.Log("어스 오브젝트가 켜졌습니다!");
    }
    void OnCollisionStay2D(Collision2D other)
    {
        // 'Player' 태그를 가진 오브젝트와 물리적으로 충돌했을 때 데미지 부여
        if (other.collider.CompareTag("Player") && canDamage)
        {
            // Enemy에게 데미지 부여 (예: EnemyHealth 컴포넌트가 있는지 확인)
            Player3hp enemyHealth = other.collider.GetComponent<Player3hp>();
            StatData other_stat = other.collider.GetComponent<HeroKnight>()?.statData;

            // All three references are needed. A player missing Player3hp or HeroKnight only gets
            // the warning.
            if (enemyHealth != null && other_stat != null && myStatData != null)
            {
                DamageManager.DealDamage(myStatData, other_stat, enemyHealth);
                Debug.Log("플레이어 데미지 받음!");
                canDamage = false;
                StartCoroutine(ResetCanDamage());
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp 또는 HeroKnight가 없어 데미지를 줄 수 없습니다.");
            }
        }
    }
    private IEnumerator ResetCanDamage()
    {
        yield return new WaitForSeconds(resetDelay);
        canDamage = true;
        Debug.Log("다시 데미지 줄 수 있음!");
    }
    void OnTriggerStay2D(Collider2D other)
    {
        // Enemy에게 데미지 부여 (예: EnemyHealth 컴포넌트가 있는지 확인)
        if (other.CompareTag("Player"))
        {
            Player3hp enemyHealth = other.GetComponent<Player3hp>();
            StatData other_stat = other.GetComponent<HeroKnight>()?.statData;
            // Here canDamage is part of the check, so while the cooldown runs the warning branch
            // runs on every stay callback.
            if (enemyHealth != null && other_stat != null && myStatData != null && canDamage)
            {
                DamageManager.DealDamage(myStatData, other_stat, enemyHealth);
                Debug.Log("플레이어 데미지 받음!");
                canDamage = false;
                StartCoroutine(ResetCanDamage());
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp가 없어 데미지를 줄 수 없습니다!");
            }
        }
    }
}
