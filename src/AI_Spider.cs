using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Spider: chases inside DetectArea and, inside AttackArea every 2 s, picks Attack1 (SpiderAttack)
/// or Attack2 (SpiderAttack2, Poison gauge) at random.
/// </summary>
public class AI_Spider : MonsterBase, IEnemy
{
    protected override void MonsterAI()
    {
        attackCooldown = 2f;

        if (IsInAttackRange())
        {
            animator.SetBool("Detect", false);
            if (Time.time >= lastAttackTime + attackCooldown)
            {
                int rd = Random.Range(1, 3); // 1 또는 2
                Debug.Log("거미 공격 : " + rd);
                animator.SetTrigger("Attack" + rd);
                lastAttackTime = Time.time;
            }
        }
        else if (IsInDetectRange())
        {
            MoveToPlayer();
        }
        else
        {
            animator.SetBool("Detect", false);
        }
    }
}
