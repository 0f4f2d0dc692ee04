/*
 * Drives a boss-style enemy that chooses among three attacks by priority inside its outer attack
 * range: first Attack2 on a 20 s cooldown, then a tentacle summoned under the player every 7.5 s,
 * then a close Attack1 every 1.2 s. Otherwise it walks closer. isAttacking is set around each
 * awaited attack and keeps later calls from starting another until it ends. The tentacle is a
 * separate object, and its Animator clip length decides how long it stays visible.
 */
using System.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

public class Prototype002_AI : MonsterBase, IEnemy
{
    private float NormalAttackDelay = 1f;
    private float NormalAttack2Delay = 1f;
    private bool currentAnimation;
    private bool isGrounded = false;
    private float attack2Cooldown;
    private float lastAttackTime2 = Mathf.NegativeInfinity;
    private float lastAttackTentacleTime = Mathf.NegativeInfinity;
    private float attackTentacleCooldown = 7.5f;
    private bool isAttack2 = false;
    public GameObject tentacle;
    private Animator tentacleAnimator;

    protected void Start()
    {
        base.Start();
        // The tentacle is switched on only long enough to fetch its Animator, then stays hidden
        // until ActivateTentacle shows it.
        tentacle.SetActive(true);
        tentacleAnimator = tentacle.GetComponent<Animator>();
        tentacle.SetActive(false);
    }
    protected override async void MonsterAI()
    {
        JumpForceX = 40f;
        JumpForceY = 40f;
        groundCheckDistance = 0.1f;
        attackCooldown = 1.2f;
        attack2Cooldown = 20f;
        if (animator != null)
        {
            currentAnimation = stateInfo.IsName("Prototype002_Attack2");
        }

        // If IsInAttackRange is true while IsInAttackRange2 is false, neither branch matches and
        // the final else runs.
        if (IsInDetectRange() == true && IsInAttackRange() == false && IsInAttackRange2() == false)
        {
            MoveToPlayer();
        }
        else if (IsInAttackRange2() == true)
        {
            animator.SetBool("Detect", false);
            if (isAttacking == true) return;
            // Both special timers start at negative infinity, so on first entering range the order
            // is Attack2, then the tentacle, then normal attacks.
            if (Time.time >= lastAttackTime2 + attack2Cooldown)
            {
                isAttacking = true;
                await NormalAttack2ToPlayer();
                lastAttackTime2 = Time.time;
                isAttacking = false;
            }
            else if (Time.time >= lastAttackTentacleTime + attackTentacleCooldown)
            {
                isAttacking = true;
                await ActivateTentacle();
                lastAttackTentacleTime = Time.time;
                isAttacking = false;
            }
            else if (IsInAttackRange() == true)
            {
                if (isAttacking == true) return;
                if (Time.time >= lastAttackTime + attackCooldown)
                {
                    isAttacking = true;
                    await NormalAttackToPlayer();
                    lastAttackTime = Time.time;
                    isAttacking = false;
                }
            }
            else
            {
                MoveToPlayer();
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

        animator.SetTrigger("Attack1");

        // The jump, with forces 40 and 40, only happens while the animator is in
        // Prototype002_Attack2 and the previous CheckGrounded found ground.
        if (currentAnimation)
        {
            if (isGrounded)
            {
                jump();
            }
        }

        CheckGrounded();
        // NormalAttackDelay 1 times 500 gives 500, half the Attack2 wait.
        await WaitForSeconds((int)(NormalAttackDelay * 500));
    }

    private async Task NormalAttack2ToPlayer()
    {
        ChangeDirection();

        animator.SetTrigger("Attack2");

        CheckGrounded();
        await WaitForSeconds((int)(NormalAttackDelay * 1000));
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
    private async Task ActivateTentacle()
    {
        // 플레이어 태그를 가진 첫 번째 오브젝트 찾기
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // 위치 조정
        if (player != null)
        {
            // This local player is found by tag on every call and hides the base field. Only x and
            // z follow the player; the tentacle keeps its own height.
            Vector3 newPos = player.transform.position;
            Vector3 currentPos = tentacle.transform.position;
            tentacle.transform.position = new Vector3(newPos.x, currentPos.y, newPos.z);
        }
        else
        {
            Debug.LogWarning("Player 태그를 가진 오브젝트를 찾을 수 없습니다.");
        }

        // The tentacle is placed first and only appears 350 ms later, so it shows up where the
        // player was standing when it was placed.
        await Task.Delay(350);
        if (this == null) return; // destroyed during the wait

        tentacle.SetActive(true);
        tentacleAnimator.Play("Tsummon");
        // Yields once after Play before the animator state is read.
        await Task.Yield();
        if (this == null) return;

        // Falls back to 1 s if the controller has no clip named Tsummon.
        float animDuration = 1.0f;
        foreach (var clip in tentacleAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == "Tsummon")
            {
                animDuration = clip.length;
                break;
            }
        }

        AnimatorStateInfo state = tentacleAnimator.GetCurrentAnimatorStateInfo(0);
        float speed = tentacleAnimator.speed * state.speed;
        if (speed <= 0) speed = 1f;

        // Example: a 1.5 s clip at animator speed 1 and state speed 1.5 gives 1.0 s, passed as
        // 1000. A speed of 0 or less is treated as 1.
        float realtimeDuration = animDuration / speed;
        await WaitForSeconds((int)(realtimeDuration * 1000f));
        if (this == null) return;

        tentacle.SetActive(false);
    }
}
