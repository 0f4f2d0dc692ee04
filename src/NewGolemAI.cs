/*
 * Controls a golem enemy that walks toward the player in detect range. In attack range it fires
 * one of two attack triggers, once per 2 s cooldown. isAttack is static, so setting or clearing it
 * on one instance changes it for every NewGolemAI.
 */
using System.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewGolemAI : MonsterBase, IEnemy
{

    private float NormalAttackDelay = 1f;
    private bool currentAnimation;
    private bool isGrounded = false;
    private static System.Random rand = new System.Random();
    private static bool isAttack = false;


    protected override async void MonsterAI()
    {
        JumpForceX = 5f;
        JumpForceY = 5f;
        groundCheckDistance = 0.1f;
        attackCooldown = 2f;

        if (animator != null)
        {
            currentAnimation = stateInfo.IsName("Green Jump Up - Animation");
        }

        // Outside both ranges this method does nothing; there is no idle branch.
        if (IsInDetectRange() == true && IsInAttackRange() == false)
        {
            // Move is a trigger, and it is set again on every call while chasing.
            animator.SetTrigger("Move");
            MoveToPlayer();
        }
        else if (IsInAttackRange() == true)
        {
            isAttack = true;
            if (Time.time >= lastAttackTime + attackCooldown)
            {
               // Random.Range(1, 3) yields 1 or 2. isAttacking holds MonsterAI back until the
               // awaited attack ends, so one attack runs per cooldown.
               isAttacking = true;
               await NormalAttackToPlayer(Random.Range(1, 3));
                lastAttackTime = Time.time;
                isAttacking = false;
            }
        }
    }

    private async Task NormalAttackToPlayer(int rd)
    {
        ChangeDirection();
        Debug.Log("공격발동 : " + rd.ToString());
        // Any rd other than 1 falls through to Attack2.
        if (rd == 1)
        {
            animator.SetTrigger("Attack1");
        }
        else
        {
            animator.SetTrigger("Attack2");
        }
        if (currentAnimation)
        {
            if (isGrounded)
            {
                jump();
            }
        }
        // The 1000 ms wait keeps MonsterAI's isAttacking set for a second after the trigger fires.
        await WaitForSeconds((int)(NormalAttackDelay * 1000));
        isAttack=false;
    }

    private void jump()
    {
        float direction = player.position.x > transform.position.x ? JumpForceX : -JumpForceX;
        rb.velocity = new Vector2(direction, JumpForceY);
    }

}
