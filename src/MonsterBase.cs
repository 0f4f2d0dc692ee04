using System;
using System.Collections;
using UnityEngine;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// 몬스터가 사용하는 베이스 스크립트입니다.
/// </summary>
public abstract partial class MonsterBase : MonoBehaviour
{
    // Header 선언
    [Header("애니메이션 설정")]
    [Tooltip("피격 애니메이션을 어느 지점(0.0~1.0)에서 멈출지 결정합니다. 1.0보다 약간 작은 값을 추천합니다.")]
    [Range(0.1f, 0.95f)]
    public float freezeAtProgress = 0.2f;

    // 애니메이션 길이를 자동으로 저장할 변수
    private float hurtAnimationDuration;

    protected bool canAct = true;
    [Header("리젠 설정")]
    public float respawnTime = 10f; // 몬스터 리젠 시간
    [SerializeField][Header("몬스터 이동속도")][Range(0.01f, 50f)] public float speed =2;

    [Header("스탯 및 전투")]
    [SerializeField]
    public StatData statData = new StatData(); // StatData 적용
    protected MonsterArea monsterArea;

    protected float groundCheckDistance = 0.1f;
    protected Animator animator;
    protected Rigidbody2D rb;
    protected AnimatorStateInfo stateInfo;
    protected Transform player;
    protected BuffManager buffManager;

    protected MonsterArea.DetectionRange detectArea;
    protected MonsterArea.DetectionRange attackArea;
    protected MonsterArea.DetectionRange attackArea2;
    protected bool isAttacking;
    protected float distance;
    protected float attackDistance;
    protected float JumpForceX;
    protected float JumpForceY;
    protected Vector3 initialPosition;
    protected bool isDead = false;
    protected float attackCooldown;
    protected float lastAttackTime = Mathf.NegativeInfinity; // 공격 쿨다운
    private Rigidbody2D m_body2d;
    protected Player3hp hpManager;
    private MonsterArea.DetectionRange.detectType detect;
    //몬스터의 AI 스크립트를 구현합니다.
    protected abstract void MonsterAI();

    // 외부(MonsterScaling)에서 스탯을 설정하기 위해 StatData를 반환하는 Getter 추가
    public StatData GetStatData()
    {
        return statData;
    }

    public Player3hp GetHpComponent()
    {
        
        return hpManager;
    }

    public void ApplyStun(float duration)
    {
        // canAct가 true면, 이 기능을 실행
        if (canAct)
        {
            StartCoroutine(StunRoutine(duration));
        }
    }
    /// <summary>
    /// Runs only when ApplyStun saw canAct true, so stuns never stack; a second stun during this
    /// one is dropped rather than extended.
    /// </summary>
    private IEnumerator StunRoutine(float duration)
    {
        //다른동작을못하도록 canAct를 false로 변경
        canAct = false;
        // The finally block restores animator speed and canAct even if the coroutine is stopped
        // early, such as by StopAllCoroutines or the object being disabled.
        try
        {
            animator.speed = 1f; // 애니메이션 정상 속도로 시작
            // 얼리는 시간 계산 (경우에 따라 "Hurt"를 찾을수 없으면 0)
            float waitTime = hurtAnimationDuration * freezeAtProgress;

            // 안전 장치: 만약 스킬 지속시간보다 애니메이션 일시정지 시간이 길 경우에는
            // 전체 스턴 시간만큼만 기다리도록 처리
            if (duration > waitTime && hurtAnimationDuration > 0)
            {
                // 일시정지 전까지 애니메이션 재생
                yield return new WaitForSeconds(waitTime);

                // 애니메이션 일시정지
                animator.speed = 0f;

                // 남은 시간 동안 일시정지 상태 유지
                yield return new WaitForSeconds(duration - waitTime);
            }
            else
            {
                // Hurt 애니메이션이 필요 없는 경우, 기다리기만 함
                yield return new WaitForSeconds(duration);
            }
        }
        finally
        {
            // 애니메이션 일시정지 해제(멈추는 시간 끝)
            animator.speed = 1f;
            canAct = true;
        }
    }

    /// <summary>
    /// Order matters: hpManager and buffManager get this statData before InitStats runs, so all
    /// three share one StatData instance.
    /// </summary>
    protected void Start()
    {
        hpManager = GetComponent<Player3hp>();
        buffManager = GetComponent<BuffManager>();
        if (hpManager != null)
        {
            hpManager.statData = statData;
            hpManager.OnDeath += OnMonsterDie;
        }
        if (buffManager != null)
        {
            buffManager.Initialize(statData);
        }

        statData.InitStats();
        m_body2d = GetComponent<Rigidbody2D>();
        m_body2d.freezeRotation = true;


        monsterArea = GetComponent<MonsterArea>();
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();

        // --- 자동 감지 로직 시작 ---
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            // 애니메이션 컨트롤러의 모든 클립을 가져옴
            AnimationClip hurtClip = animator.runtimeAnimatorController.animationClips
                .FirstOrDefault(clip => clip.name == "Hurt"); // 이름이 "Hurt"인 클립 찾기

            // If the controller has no clip named exactly "Hurt", the stun still freezes after 1
            // second times freezeAtProgress; with no controller the duration stays 0 and stuns
            // only wait.
            if (hurtClip != null)
            {
                // 찾았다면, 그 길이를 저장
                hurtAnimationDuration = hurtClip.length;
                Debug.Log($"[{gameObject.name}] Hurt 애니메이션 길이 자동 설정: {hurtAnimationDuration}초");
            }
            else
            {
                // 못 찾았다면, 기본값 1초로 설정
                Debug.LogWarning($"[{gameObject.name}]에서 'Hurt' 이름의 애니메이션 클립을 찾을 수 없습니다. 기본값 1초를 사용합니다.");
                hurtAnimationDuration = 1f;
            }
        }

        // Without MonsterArea the method returns early, so detectArea, attackArea, player and
        // initialPosition stay unset; Update then uses monsterArea without a check.
        if (monsterArea == null)
        {
            Debug.LogError("MonsterArea 컴포넌트가 해당 오브젝트에 없습니다.");
            return;
        }



        // Matching is by exact name; if a name repeats, the last range in the list wins, and a
        // missing name leaves that field null.
        foreach (var range in monsterArea.detectionRanges)
        {
            Debug.Log("Name: " + range.name + ", Radius: " + range.radius);

            if (range.name == "DetectArea") detectArea = range;
            if (range.name == "AttackArea") attackArea = range;
            if (range.name == "AttackArea2") attackArea2 = range;
        }

        Debug.Log("감지 범위: " + detectArea?.ToString());
        Debug.Log("공격 범위: " + attackArea?.ToString());

        player = GameObject.FindWithTag("Player")?.transform;
        isAttacking = false;
        // Spawn point captured once here and passed to the respawn manager on every disable.
        initialPosition = transform.position;

    }

    /// <summary>
    /// OnEnable also runs before Start on the first activation, when rb is still null, hence the
    /// null check.
    /// </summary>
    protected virtual void OnEnable()
    {
        // 몬스터가 리젠(활성화)될 때 필요한 초기화
        isDead = false;
        canAct = true;
        isAttacking = false;

        if (rb != null)
        {
            rb.velocity = Vector2.zero; // 혹시 모를 낙하 속도 초기화
        }
    }

    protected async Task WaitForSeconds(int milliseconds)
    {
        await Task.Delay(milliseconds);
    }

    protected virtual void Update()
    {


        if (isDead)
        {
            // 사망 상태에서는 이동을 멈춤
            if (rb != null)
            {
                rb.velocity = Vector2.zero;
            }
            return;
        }

        if (!canAct)
            return;


        if (animator != null)
        {
            stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        }

        // 이 줄을 MonsterAI() 호출보다 위로 올려서 null 체크를 먼저 수행합니다.
        if (player == null) return;

        // Both values are recomputed every frame before MonsterAI, which reads them.
        distance = monsterArea.GetDistanceToPlayer("DetectArea", transform.position, player.position);
        attackDistance = monsterArea.GetDistanceToPlayer("AttackArea", transform.position, player.position);

        // 공격 중이 아닐 때만 AI 패턴 실행
        if (!isAttacking)
        {
            MonsterAI();
        }
    }

    public void OnMonsterDie()
    {
        // Guards against repeated death calls so the Death trigger fires only once.
        if (isDead) return;

        isDead = true;
        canAct = false;
        isAttacking = false;

        if (rb != null)
        {
            rb.velocity = Vector2.zero;
            rb.gravityScale = 1f; // 몬스터가 하늘로 날아가는 것을 방지
        }

        if (animator != null)
        {
            animator.SetBool("Detect", false);
            animator.SetTrigger("Death");
        }

    }

    /// <summary>
    /// Any disable, not just death, requests a respawn unless the object is tagged or named Boss.
    /// </summary>
    void OnDisable()
    {
        if (this.CompareTag("Boss")||this.gameObject.name.Contains("Boss"))
        {
            return;
        }

        if (MonsterRespawnManager.Instance != null)
        {
            // 매니저에게 이 몬스터가 비활성화되었으므로, 리젠을 요청합니다.
            // 'this.gameObject'가 비활성화될 몬스터 자신입니다.
            MonsterRespawnManager.Instance.StartRespawn(this.gameObject, respawnTime, initialPosition);
        }
    }

    /// <summary>
    /// 두 위치 간 거리를 감지 타입에 따라 다르게 측정합니다.
    /// </summary>
    public float GetDistanceTo(Vector2 origin, Vector2 target)
    {
        // detect is never assigned, so it holds the default (Cirle): the distance is always from
        // detectArea's center, whatever detectArea's own shape.
        if (detect == MonsterArea.DetectionRange.detectType.Cirle)
        {
            Vector2 center = detectArea.GetCenter(origin);
            return Vector2.Distance(center, target);
        }
        else // Box
        {
            return detectArea.Contains(origin, target) ? 0f : float.MaxValue;
        }
    }

    protected void MoveToPlayer()
    {
        if (!canAct)
            return;

        // An x difference of exactly 0 counts as left and flips the sprite to face left.
        if ((player.position - transform.position).x > 0)
        {
            // 플레이어가 오른쪽에 있을 때
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else
        {
            // 플레이어가 왼쪽에 있을 때
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

        animator.SetBool("Detect", true);
        // Moves the transform directly, not through the Rigidbody, at speed units per second
        // toward the player on both axes.
        transform.position = Vector3.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
    }

    protected void ChangeDirection()
    {

    }

    protected bool IsInDetectRange()
    {
        return detectArea.Contains(this.transform.position, player.position);
    }

    protected bool IsInAttackRange()
    {
        return attackArea.Contains(this.transform.position, player.position);
    }

    protected bool IsInAttackRange2()
    {
        // The second attack range is optional; with no "AttackArea2" this returns false instead of
        // failing.
        return attackArea2 != null && attackArea2.Contains(this.transform.position, player.position);
    }
}
