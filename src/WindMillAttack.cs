/*
 * A trigger area on a hero that pulls monster-tagged colliders toward its centre and damages them
 * through DamageManager.PP_DealDamage, scaled by coefficient. Start takes the attacker's stats
 * from the parent HeroKnight. A shared cooldown flag limits damage to one hit per resetDelay
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindMillAttack : MonoBehaviour
{
    private StatData myStat;

    [Header("데미지 계수 (데미지 x 계수)")]
    public float coefficient;

    [Header("끌어당기기 설정")]
    [Tooltip("몬스터를 끌어당기는 힘의 세기")]
    public float pullForce;


    [Tooltip("너무 가까이 붙지 않게 할 최소 거리")]
    public float stopDistance = 0.5f; // 이 거리 이하로 가까워지면 멈춤

    public float resetDelay = 1.0f;
    private bool canDamage = true;


    void Start()
    {
        HeroKnight myHero = GetComponentInParent<HeroKnight>();
        myStat = myHero?.statData;

        // A zero or negative value falls back to 1, so an unset field deals unscaled damage.
        if (coefficient <= 0)
        {
            coefficient = 1f;
        }
    }
    void OnEnable()
    {
        // Re-enabling lets the next contact deal damage at once, whatever cooldown was pending.
        canDamage = true;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("monster"))
        {
            return;
        }

        // The pull runs before the cooldown check, so monsters are dragged on every stay call,
        // even while damage is cooling down.
        PullEnemy(other);

        if (!canDamage) return;

        IEnemy enemyInterface = other.GetComponent<IEnemy>();
        if (enemyInterface == null) return;
        Debug.Log(enemyInterface);
        StatData otherStat = enemyInterface.GetStatData();
        Player3hp otherHP = enemyInterface.GetHpComponent();

        if (otherHP == null || otherStat == null || myStat == null)
        {
            Debug.Log("뭐가 없음");
            return;
        }

        // 데미지 적용
        DamageManager.PP_DealDamage(myStat, otherStat, otherHP, coefficient);


        // One flag serves every monster in the trigger. After any hit, no monster is damaged until
        // resetDelay passes.
        canDamage = false;
        StartCoroutine(ResetCanDamage());




    }

    void PullEnemy(Collider2D other)
    {
        Rigidbody2D enemyRb = other.GetComponent<Rigidbody2D>();
        if (enemyRb != null)
        {
            Vector2 direction = (Vector2)transform.position - (Vector2)other.transform.position;

            // Inside stopDistance the velocity is left alone, so monsters are not pushed back and
            // forth around the centre.
            if (direction.magnitude > stopDistance)
            {
                direction.Normalize(); // 방향 단위벡터
                // The following Lerp moves velocity 5 × deltaTime of the way toward this target
                // per call. At the default 0.02 s physics step, that is about a tenth per call.
                Vector2 targetVelocity = direction * pullForce;

                // 속도를 점진적으로 변경 (부드러운 이동)
                enemyRb.velocity = Vector2.Lerp(enemyRb.velocity, targetVelocity, Time.deltaTime * 5f);
            }


        }
    }

    IEnumerator ResetCanDamage()
    {
        yield return new WaitForSeconds(resetDelay);
        canDamage = true;
        Debug.Log("다시 데미지 줄 수 있음!");
    }
}
