/*
 * Drives a skeleton monster's chase and attack decisions on top of MonsterBase. Each MonsterAI
 * call resets its movement tuning. It then chases while the player is detected but out of reach,
 * attacks on cooldown once in reach, and otherwise clears the Detect flag. An attack turns the
 * Attack animator bool on, waits, then turns it off.
 */
using UnityEngine;
using System.Threading.Tasks;

public class SkeletonAI : MonsterBase, IEnemy
{
    private float NormalAttackDelay = 1f;
    bool currentAnimation;
    private bool isGrounded;
    /// <summary>
    /// Static, so one value is shared by every skeleton instance.
    /// </summary>
    private static bool isAttack; 
    protected override async void MonsterAI()
    {
        JumpForceX = 5f;
        JumpForceY = 5f;
        groundCheckDistance = 0.1f;
        attackCooldown = 0.1f;
        if (animator != null) 
        {
            currentAnimation = stateInfo.IsName("Green Jump Up - Animation"); 
        }
        if (IsInDetectRange() && !IsInAttackRange())
        {
            animator.SetBool("Detect", true);
            MoveToPlayer();
        }
        else if(IsInAttackRange())
        {
            animator.SetBool("Detect", false);
            isAttack = true;
            if (Time.time >= lastAttackTime + attackCooldown )
            {
                isAttacking = true;
                await NormalAttackToPlayer();
                // The cooldown clock restarts only after the awaited attack finishes.
                lastAttackTime = Time.time;
                isAttacking = false;
            }
        }
        else
        {
            animator.SetBool("Detect", false);
        }
    }
    private async Task NormalAttackToPlayer()
    {
        ChangeDirection();
        animator.SetBool("Attack", true);
        if(currentAnimation && isGrounded){
            jump();
        }
        // The cast binds before the multiply, so the 1f delay gives 1000.
        await WaitForSeconds((int)NormalAttackDelay * 1000); 
        if (this == null) return; // destroyed during the wait
        animator.SetBool("Attack", false);
        isAttack = false;
    }
    void jump()
    {
        float direction = player.position.x > transform.position.x ? JumpForceX : -JumpForceX;
        rb.velocity = new Vector2(direction, JumpForceY);
    }
}
