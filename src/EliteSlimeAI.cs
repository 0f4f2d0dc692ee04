/*
 * Drives an elite slime enemy on top of MonsterBase. Each MonsterAI call resets its tuning values,
 * then either chases the player inside detect range or, inside attack range, runs a timed hop
 * attack or a rarer super jump. The super jump launches almost straight up. Coroutines raise
 * gravity once it starts falling and, after it lands, show earthquakeEffect for half a second and
 * restore gravity. hasJumped is the latch shared by Superjump and the landing coroutine, so only
 * one super jump is in flight at a time.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;
public class EliteSlimeAI : MonsterBase, IEnemy
{

    private float NormalAttackDelay = 1f;
    private bool currentAnimation;
    private bool wasGrounded = false;
    private bool specialCurrentAnimationStart;
    private bool isGrounded = false;
    private float specialAttackCooldown;
    private float lastSpecialAttackTime = Mathf.NegativeInfinity;
    private bool specialAttack;
    private float SuperJumpX;
    private float SuperJumpY;
    private float newGravityScale;

    /// <summary>
    /// All tuning values are assigned again on every call, so a value set for them elsewhere is
    /// overwritten the next time this runs.
    /// </summary>
    protected override async void MonsterAI()
    {
        JumpForceX = 10f;
        JumpForceY = 4f;
        groundCheckDistance = 0.1f;
        specialAttackCooldown = 20f;
        SuperJumpX = 0.5f;
        SuperJumpY = 17.5f;
        newGravityScale = 50f;
        specialAttack = false;
        isWaiting = false;
        attackCooldown = 1.25f;
        if (animator != null)
        {
            // The animator state is sampled before attacking. The hop attack only jumps while the
            // animator is in the jump-up state, and the special attack only while it is in
            // SuperJump Up.
            currentAnimation = stateInfo.IsName("Green Jump Up - Animation");
            specialCurrentAnimationStart = stateInfo.IsName("SuperJump Up");
        }

        if (IsInDetectRange() == true && IsInAttackRange() == false)
        {
            animator.SetBool("Detect", true);
            MoveToPlayer();
        }
        else if (IsInAttackRange() == true)
        {
            animator.SetBool("Detect", false);
            // The normal attack wins whenever its 1.25 s cooldown is ready. The special attack has
            // a 20 s cooldown that starts at negative infinity, so it only fires on calls that
            // fall in the gap after a normal attack, while the normal cooldown is still running.
            if (Time.time >= lastAttackTime + attackCooldown)
            {
                // isAttacking holds MonsterAI back while the awaited attack runs; the cooldown
                // is stamped when it ends.
                isAttacking = true;
                await NormalAttackToPlayer();
                lastAttackTime = Time.time;
                isAttacking = false;
            }
            else if (Time.time >= lastSpecialAttackTime + specialAttackCooldown)
            {
                specialAttack = true;
                isAttacking = true;
                await SpecialAttackToPlayer();
                lastSpecialAttackTime = Time.time;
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
        if (currentAnimation)
        {
            // isGrounded here still holds the result of the previous CheckGrounded call, because
            // CheckGrounded runs after this check.
            if (isGrounded)
            {
                jump();
            }
        }
        CheckGrounded();
        // A NormalAttackDelay of 1 is passed as 1000.
        await WaitForSeconds((int)(NormalAttackDelay * 1000));
        animator.SetBool("Attack", false);
    }
    private async Task SpecialAttackToPlayer()
    {
        ChangeDirection();
        // Attack is cleared first so the two attack flags are never both set on the animator.
        animator.SetBool("Attack", false);
        animator.SetBool("SpecialAttack", true);
        if (specialCurrentAnimationStart)
        {
            if (isGrounded)
            {
                Superjump();
            }
        }
        CheckGrounded();
        await WaitForSeconds((int)(NormalAttackDelay * 1000));
        animator.SetBool("SpecialAttack", false);
        // Gravity goes back to 1 after the one-second wait. If the fall starts later,
        // ApplyGravityWhenFalling can still raise it, and QuickShow restores it after landing.
        rb.gravityScale = 1f;
    }
    private void jump()
    {
        float direction = player.position.x > transform.position.x ? JumpForceX : -JumpForceX;
        rb.velocity = new Vector2(direction, JumpForceY);
    }
    private void Superjump()
    {
        if (hasJumped) return;  // 여기서 한 번 체크
        hasJumped = true;           // 여기서 바로 true 처리
        // SuperJumpX 0.5 against SuperJumpY 17.5 makes the launch nearly vertical. In jump(),
        // JumpForceX 10 with JumpForceY 4 gives a long, flat hop instead.
        float direction = player.position.x > transform.position.x ? SuperJumpX : -SuperJumpX;
        buffManager.AddPercent(5f, 0f, 3.5f);
        isGrounded = false;
        rb.velocity = new Vector2(direction, SuperJumpY);
        StartCoroutine(ApplyGravityWhenFalling());
        // 낙하 감지 + 지면 도달 기다린 후 어스 실행
        StartCoroutine(WaitForLandAndTriggerEarthquake());
    }

    private IEnumerator ApplyGravityWhenFalling()
    {
        // 낙하 시작 감지 (Y 속도가 감소하기 시작했을 때)
        yield return new WaitUntil(() => rb.velocity.y < -0.1f);
        // Once the slime moves down faster than 0.1, gravity is raised to 50 so it comes down
        // quickly.
        rb.gravityScale = newGravityScale;
    }
    private void CheckGrounded()
    {
        // The ray starts 0.1 below the pivot and reaches another 0.1, so ground counts only when
        // it lies 0.1 to 0.2 units below the pivot.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.1f), Vector2.down, groundCheckDistance);
        if (hit.collider != null)
        {
            isGrounded = true;
            return;
        }
        isGrounded = false;
        return;
    }
    protected override void Update()
    {
        base.Update();
    }

    public GameObject earthquakeEffect; // 오브젝트 A를 연결

    public void EnableEarthquakeForSeconds(float duration = 0.5f)
    {
        StartCoroutine(QuickShow(duration));
    }

    IEnumerator QuickShow(float duration)
    {
        earthquakeEffect.SetActive(true);
        yield return new WaitForSeconds(duration);
        earthquakeEffect.SetActive(false);
        rb.gravityScale = 1;
    }


    IEnumerator WaitForLandAndTriggerEarthquake()
    {
        // Waiting for the fall first keeps the ground ray, which still touches the floor at
        // takeoff, from firing the earthquake immediately.
        yield return new WaitUntil(() => rb.velocity.y < -0.1f);

        // 지면 도달까지 기다림
        yield return new WaitUntil(() =>
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position + Vector3.down * 0.1f, Vector2.down, groundCheckDistance);
            return hit.collider != null;
        });

        EnableEarthquakeForSeconds(0.5f);
        // Clearing hasJumped here is what lets Superjump run again.
        specialAttack = false;
        hasJumped = false;
    }

    bool isWaiting = false;
    bool hasJumped = false; // 이미 점프했는지 추적
}
