using UnityEngine;

/// <summary>
/// Fire worm: crawls toward the player inside DetectArea and breathes fire (Attack trigger,
/// firewormAttack hitbox, Burn gauge) inside AttackArea every 3 s.
/// </summary>
public class AI_FireWorm : MonsterBase, IEnemy
{
    protected override void MonsterAI()
    {
        attackCooldown = 3f;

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
