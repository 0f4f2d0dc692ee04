/*
 * Controls a slime monster: it chases the player inside detect range, and once in attack range it
 * runs a timed attack at most every attackCooldown seconds. An attack turns the Attack animator
 * bool on, may launch a jump toward the player, samples the ground, waits, then turns Attack off.
 */
using UnityEngine;
using System.Threading.Tasks;

public class SlimeAI : MonsterBase, IEnemy
{   
    private float NormalAttackDelay = 1f;
    private bool currentAnimation;
    private bool isGrounded;
    protected override async void MonsterAI()
    {
        JumpForceX = 5f;
        JumpForceY = 5f;
        groundCheckDistance = 0.1f;
        attackCooldown = 5f;
        if(animator != null && this !=null && gameObject.activeInHierarchy){
            currentAnimation = stateInfo.IsName("Green Jump Up - Animation"); 
        }
        if (IsInDetectRange() && !IsInAttackRange()) // 탐지 범위 내에 있고, 공격 가능 거리 밖에 있을 때
        {
            MoveToPlayer();
        }
        else if(IsInAttackRange())
        {
            animator.SetBool("Detect", false);
            if (Time.time >= lastAttackTime + attackCooldown )
            {
                isAttacking = true;
                await NormalAttackToPlayer();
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
        if(animator != null && this !=null && gameObject.activeInHierarchy){
            animator.SetBool("Attack", true);
        }
        // The jump only fires while the animator is in the jump-up state and the last ground
        // sample was a hit; the sample below runs after this test, so the first attack always sees
        // false.
        if(currentAnimation && isGrounded){
            jump();
        }
        CheckGrounded();
        await WaitForSeconds((int)NormalAttackDelay * 1000); 
        if(animator != null && this !=null && gameObject.activeInHierarchy){
            animator.SetBool("Attack", false);
        }
    }
    void jump()
    {
        // A player to the right gives velocity (5, 5), one to the left gives (-5, 5).
        float direction = player.position.x > transform.position.x ? JumpForceX : -JumpForceX;
        rb.velocity = new Vector2(direction, JumpForceY);
    }
    void CheckGrounded()
    {

        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, groundCheckDistance);
        if (hit.collider != null)
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }
}
