using UnityEngine;

/// <summary>
/// Dark wolf: a fast chaser that bites (Attack trigger, WolfAttack hitbox) inside AttackArea every
/// 1.5 s.
/// </summary>
public class AI_DarkWolf : MonsterBase, IEnemy
{
    protected override void MonsterAI()
    {
        attackCooldown = 1.5f;

        if (IsInAttackRange())
        {
            animator.SetBool("Detect", false);
            if (Time.time >= lastAttackTime + attackCooldown)
            {
                animator.SetTrigger("Attack");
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
