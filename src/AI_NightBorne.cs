using UnityEngine;

/// <summary>
/// NightBorne: chases inside DetectArea and swings (Attack trigger, NightBorneAttack hitbox) inside
/// AttackArea every 2 s.
/// </summary>
public class AI_NightBorne : MonsterBase, IEnemy
{
    protected override void MonsterAI()
    {
        attackCooldown = 2f;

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
