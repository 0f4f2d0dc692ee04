/*
 * Drives a golem enemy that walks toward the player inside detect range. Inside attack range it
 * plays one of three numbered attack animations, at most once per 3 s cooldown. The roll is made
 * in MonsterAI and checked against the previous attack in NormalAttackToPlayer, which also clears
 * isAttacking when it finishes or skips.
 */
using System.Threading.Tasks;
using UnityEngine;
using static UnityEngine.EventSystems.EventTrigger;
using Random = UnityEngine.Random;

public class GolAI : MonsterBase, IEnemy
{
    private float NormalAttackDelay = 1f;
    private bool currentAnimation;
    private bool isGrounded = false;
    private static System.Random rand = new System.Random();
    private int prevAtt = 0;

    protected override async void MonsterAI()
    {
        JumpForceX = 0f;
        JumpForceY = 0f;
        groundCheckDistance = 0.1f;
        attackCooldown = 3f;

        if (animator != null)
        {
            currentAnimation = stateInfo.IsName("Green Jump Up - Animation");
        }

        if (IsInDetectRange() == true && IsInAttackRange() == false)
        {
            MoveToPlayer();
        }
        else if (IsInAttackRange() == true)
        {
            animator.SetBool("Detect", false);
            if (Time.time >= lastAttackTime + attackCooldown && isAttacking == false)
            {
                isAttacking = true;
                // Random.Range with ints excludes the upper bound, so rd is 1, 2 or 3.
                // lastAttackTime is stamped even when the roll is rejected, so a rejected repeat
                // still costs a full 3 s cooldown.
                await NormalAttackToPlayer(Random.Range(1, 4));
                lastAttackTime = Time.time;
            }
        }
        else
        {
            animator.SetBool("Detect", false);
        }
    }

    private async Task NormalAttackToPlayer(int rd)
    {
        // Attacks 1 and 2 cannot repeat back to back, but attack 3 can. prevAtt starts at 0, so
        // the first roll always runs. Example: after Attack2, rolling 2 again returns at once
        // without animating.
        if (prevAtt == rd && rd!=3)
        {
            isAttacking = false;
            return;
        }

        prevAtt = rd;

        // The animator bool name is built from rd, for example Attack3 for rd 3.
        animator.SetBool($"Attack{rd}", true);

        CheckGrounded();
        await WaitForSeconds((int)(NormalAttackDelay * 1000));
        animator.SetBool($"Attack{rd}", false);

        isAttacking = false;
    }

    private void jump()
    {
        float direction = player.position.x > transform.position.x ? JumpForceX : -JumpForceX;
        rb.velocity = new Vector2(direction, JumpForceY);
    }

    private void CheckGrounded()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, groundCheckDistance);
        if (hit.collider != null)
        {
            isGrounded = true;
            return;
        }
        isGrounded = false;
        return;
    }

}
