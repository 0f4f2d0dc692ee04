using UnityEngine;

/// <summary>
/// Chases the player inside DetectArea and, inside AttackArea, fires its attack trigger every
/// Cooldown seconds (the pattern of SkeletonAI and NewGolemAI without the awaited attack).
/// </summary>
public abstract class ChaseAttackAI : MonsterBase
{
    protected abstract float Cooldown { get; }

    protected virtual string AttackTrigger()
    {
        return "Attack";
    }

    protected override void MonsterAI()
    {
        attackCooldown = Cooldown;

        if (IsInAttackRange())
        {
            animator.SetBool("Detect", false);
            if (Time.time >= lastAttackTime + attackCooldown)
            {
                animator.SetTrigger(AttackTrigger());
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
