/*
 * Applies the ultimate slash to monsters entering this trigger. Damage is TotalAttack × the
 * inspector multiplier SlashDamage and is passed to DamageManager.SpecialDamage. It is followed by
 * the same knockback and stun as the normal hitbox for targets not marked Boss. StatData is read
 * once in Start from a HeroKnight on this object or a parent; if none is found, every hit only
 * logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUltSkill : MonoBehaviour
{
    [Header("넉백 및 스턴 설정")]
    [Tooltip("물리 기반 넉백의 수평 힘")]
    public float backPowerX = 5f; 

    [Tooltip("물리 기반 넉백의 수직 힘 (에어백)")]
    public float backPowerY = 7f; 
    
    [Tooltip("공격 명중 시 몬스터가 경직되는 시간(초)")]
    public float stunDuration = 0.5f;
    [Header("데미지 계수")]
    [Tooltip("기본 스탯 x SlashDamage")]
    public float SlashDamage;
    private StatData myStatData;

    private void Start()
    {
        HeroKnight heroKnight = GetComponentInParent<HeroKnight>();
        if (heroKnight != null)
        {
            myStatData = heroKnight.statData;
        }
    }

    IEnumerator SmoothMove(Transform target, Vector3 toPosition, float duration)
    {
        Vector3 startPosition = target.position;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            target.position = Vector3.Lerp(startPosition, toPosition, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        target.position = toPosition; // 마지막 위치 보정
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("monster")) return;

        IEnemy enemy = other.GetComponent<IEnemy>();
        if (enemy == null) return;

        Debug.Log(enemy);

        StatData targetStat = enemy.GetStatData();
        Player3hp targetHp = enemy.GetHpComponent();

        // Any missing stat or hp reference skips damage, knockback and stun together, leaving only
        // the diagnostic log below.
        if (targetStat != null && targetHp != null && myStatData != null)
        {
            // 특수 데미지 처리
            float damage = myStatData.TotalAttack * SlashDamage;
            DamageManager.SpecialDamage(myStatData, damage, targetStat, targetHp);
            
            // 넉백 처리
            bool isBoss = false;
            Transform tagTransform = other.transform.Find("Tag");
            // Bosses take the damage but are neither pushed nor stunned; the check looks for a
            // child named Tag, not at the collider's own tag.
            if (tagTransform != null && tagTransform.CompareTag("Boss")) isBoss = true;

            if (!isBoss)
            {
                Rigidbody2D rb = other.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.velocity = Vector2.zero; 

                    // A monster exactly level with the hitbox gets -1, so it is pushed left.
                    float dirX = (other.transform.position.x > transform.position.x) ? 1f : -1f;
                    Vector2 knockbackDir = new Vector2(backPowerX * dirX, backPowerY);
                    rb.AddForce(knockbackDir, ForceMode2D.Impulse);
                }

                // 몬스터 스턴
                MonsterBase monsterBase = other.GetComponent<MonsterBase>();
                // The stun is independent of the Rigidbody2D check, so a non-boss without physics
                // is still stunned.
                if (monsterBase != null)
                {
                    monsterBase.ApplyStun(stunDuration);
                }
            }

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
