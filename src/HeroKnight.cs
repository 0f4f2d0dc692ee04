using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cinemachine;

/// <summary>
/// 히어로(플레이어) 이동, 공격, 스킬 및 상태를 제어하는 메인 스크립트
/// 키보드 입력에 따른 애니메이션 및 물리 연산 처리
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(Animator))]
public class HeroKnight : MonoBehaviour
{
    public RuneUI runeUI; // 스킬 등의 이미지를 표시하는 RuneUI 컨트롤러
    public GameObject ChatPanel; // UI 채팅창 표시 제어
    public SkillCaptureEffect skillEffectManager; // 스킬 효과를 제어하는 SkillCaptureEffect 스크립트
    public GameObject windMill; // 회오리(버프) 이펙트 오브젝트

    // 히트박스 하위 객체들, 왼쪽이 FaceRight 오른쪽이 FaceLeft
    // Player 오브젝트, HeroKinght 스크립트에 연결됨
    #region ------------------------------------------------------------------------- 히트박스 하위 객체
    public GameObject Player_attackHitbox;         // PlayerAttackHitbox 스크립트 연결됨
    public GameObject Player_attackHitbox2;       // PlayerAttackHitbox 스크립트 연결됨
    public GameObject Player_attackHitbox3;   // PlayerAttackHitbox 스크립트 연결됨
    public GameObject Player_attackHitbox4;     // PlayerSpecialAttackHitbox 스크립트 연결됨
    #endregion

    [Header("스탯 및 버프")]
    // 스탯 및 버프
    [SerializeField] public StatData statData;
    private BuffManager buffManager;
    private Player3hp hpManager;

    [Header("움직임 설정")]
    [SerializeField] float m_speed = 4.0f;      // 이동 속도
    [SerializeField] float m_jumpForce = 7.5f;  // 점프 힘
    [SerializeField] float m_rollForce = 6.0f;  // 구르기 힘
    private int m_facingDirection = 1;          // 바라보는 방향 (1: 우, -1: 좌)
    /// <summary>
    /// 8/14 ≈ 0.571 s of roll time; after that m_rolling is cleared and normal movement input
    /// applies again.
    /// </summary>
    private float m_rollDuration = 8.0f / 14.0f;
    private float m_rollCooldown = 0.6f;

    public bool isPlayer = true; // 체력바 생성시 코드 차후 확장시에 필요할지도 몰라 냅둠
    private bool canMove = true;  // 움직임 가능 여부
    
    // 특수 공격 쿨타임
    private float specialAttackCooldown = 5f;
    /// <summary>
    /// Starting at negative infinity makes the first F press pass the cooldown check, since
    /// Time.time minus it is always larger than 5.
    /// </summary>
    private float lastSpecialAttackTime = Mathf.NegativeInfinity;


    private int moveCount = 1; // 발 소리

    public float sfxVolume = 1.0f; // SFX볼륨

    [Header("스킬 쿨타임")]
    public float ultimateSkillCooldown = 30f;
    public float windmillCooldown = 30f; // 회오리 쿨타임 (인스펙터에서 수정 가능)

    private bool isUltimateReady = true; // Q 스킬 가능 여부
    private bool isWindmillReady = true; // U 스킬 가능 여부

    public GameObject prfHpBar;
    public GameObject canvas;

    public Image nowHpbar;
    private GameObject hpBarInstance;
    private RectTransform hpBar;
    public bool isControlLocked = false;

    // Component Caching
    private Animator m_animator;
    private Rigidbody2D m_body2d;
    private Sensor_HeroKnight m_groundSensor;
    private Sensor_HeroKnight m_wallSensorR1;
    private Sensor_HeroKnight m_wallSensorR2;
    private Sensor_HeroKnight m_wallSensorL1;
    private Sensor_HeroKnight m_wallSensorL2;
    private SpriteRenderer spriteRenderer;

    // 상태 변수
    private bool m_isWallSliding = false;
    private bool m_grounded = false;
    private bool m_rolling = false;
    private int m_currentAttack = 0;  // 현재 콤보 공격 횟수
    private float m_timeSinceAttack = 0.0f;
    private float m_delayToIdle = 0.0f;
    private float m_rollCurrentTime;
    private float m_rollCooldownTimer = 0f;
    
    [SerializeField] bool m_noBlood = false;
    [SerializeField] GameObject m_slideDust;

    private Vector3 hitbox1DefaultPos; // 공격 히트박스 기본 위치 오프셋 (Mirror 전)
    private Vector3 hitbox2DefaultPos; // 공격 히트박스 기본 위치 오프셋
    private Vector3 hitbox3DefaultPos; // 공격 히트박스 기본 위치 오프셋
    private Vector3 hitbox4DefaultPos; // 공격 히트박스 기본 위치 오프셋

    bool moveDelay = false; // 일부 스킬들의 움직임 방지를 위한 변수(애니는 나가지만 움직이면 안됨)
    TeleportMap tpScene;  // 텔레포트 시스템 연결

    private AudioSource audioSource;
    public AudioClip jumpSfx;
    public AudioClip attack1Sfx;
    public AudioClip attack2Sfx;
    public AudioClip attack3Sfx;
    public AudioClip UltAttackSfx;

    public AudioClip move1Sfx;
    public AudioClip move2Sfx;

    private bool isPlayingMoveSound = false;

    [Header("퀵슬롯 설정")]
    [Tooltip("퀵슬롯 4개(QuickSlotReceiver 스크립트가 붙은)를 순서대로 할당")]
    public QuickSlotReceiver[] quickSlots; // 퀵슬롯 배열

    /// <summary>
    /// 초기화: 컴포넌트 가져오기, 체력바 생성, 스탯 초기화 등을 수행
    /// </summary>
    void Start()
    {
        // The HP bar and the stat reset only happen outside the title screen; there nowHpbar stays
        // unset, so HpUpdate would throw if it were called.
        if (!SceneManager.GetSceneByName("title-screen").isLoaded)
        {
            hpBarInstance = Instantiate(prfHpBar, canvas.transform);
            hpBar = hpBarInstance.GetComponent<RectTransform>();
            
            // HpBar 자식 객체 찾기 수정된 코드
            nowHpbar = hpBarInstance.transform.Find("hp_bar").GetComponent<Image>();

            // 좌측 상단 정렬 및 위치 조정
            hpBar.anchorMin = new Vector2(0, 1);
            hpBar.anchorMax = new Vector2(0, 1);
            hpBar.pivot = new Vector2(0, 1);
            
            hpBar.anchoredPosition = new Vector2(50, -50); // 화면 좌측 상단 여백
            hpBar.sizeDelta = new Vector2(10, 1);          // 가로 길이 증가

            // InitStats must run before HpUpdate so the bar reads the freshly initialised health
            // and maxHealth.
            statData.InitStats();
            HpUpdate(statData.health, statData.maxHealth);
        }
        m_animator = GetComponent<Animator>();
        m_body2d = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        m_groundSensor = transform.Find("GroundSensor").GetComponent<Sensor_HeroKnight>();
        m_wallSensorR1 = transform.Find("WallSensor_R1").GetComponent<Sensor_HeroKnight>();
        m_wallSensorR2 = transform.Find("WallSensor_R2").GetComponent<Sensor_HeroKnight>();
        m_wallSensorL1 = transform.Find("WallSensor_L1").GetComponent<Sensor_HeroKnight>();
        m_wallSensorL2 = transform.Find("WallSensor_L2").GetComponent<Sensor_HeroKnight>();

        Debug.Log($"[디버그] 체력: {statData.health}, 최대체력: {statData.maxHealth}");

        hpManager = GetComponent<Player3hp>();  // 부착 방식 변경
        if (hpManager != null) {
            hpManager.statData = statData; // StatData 연결
        }

        buffManager = GetComponent<BuffManager>();
        
        if (buffManager != null) {
            buffManager.Initialize(statData);
        }

        runeUI = FindObjectOfType<RuneUI>();
        if (runeUI != null) {
            runeUI.statData = statData; // statData 참조 연결
            Debug.Log("[HeroKnight] RuneUI 연결 완료");
        } else {
            Debug.LogWarning("[HeroKnight] RuneUI 연결 실패");
        }

        // Unlike the checks above, this line assumes a Player3hp is attached and throws if
        // GetComponent returned null.
        hpManager.heroKnight = this;
        statData.heroKnight = this;
        statData.isPlayer = true;
        // The editor positions are stored once as the right-facing offsets; TriggerAttackHitbox
        // puts each hitbox back at them; the hero's scale mirrors them to the facing.
        hitbox1DefaultPos = Player_attackHitbox.transform.localPosition;
        hitbox2DefaultPos = Player_attackHitbox2.transform.localPosition;
        hitbox3DefaultPos = Player_attackHitbox3.transform.localPosition;
        hitbox4DefaultPos = Player_attackHitbox4.transform.localPosition;
        tpScene = GetComponent<TeleportMap>();
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// 매 프레임 키보드 입력을 처리하여 이동, 점프, 공격, 구르기, 스킬 등을 제어
    /// </summary>
    void Update()
    {
        // 치트키
        if (Input.GetKeyDown(KeyCode.T))
        {
            statData.LevelUp();
            HpUpdate(statData.health, statData.TotalMaxHp);
        }

        // Flipping through the sign of localScale.x mirrors every child as well, including the
        // sensors and hitboxes; Abs keeps the original magnitude.
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * m_facingDirection;
        transform.localScale = scale;
        
        // While control is locked, only R is handled, and it reloads Scene-3 with the Player scene
        // added on top. Every other input and timer is frozen.
        if (isControlLocked)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                // The unload runs asynchronously, and the single-mode LoadScene that follows
                // replaces all loaded scenes anyway before Player is added back.
                SceneManager.UnloadSceneAsync("Player");

                SceneManager.LoadScene("Scene-3");
                SceneManager.LoadScene("Player", LoadSceneMode.Additive);
            }

            return;
        }

        // 시간 간격 업데이트
        m_timeSinceAttack += Time.deltaTime;

        if(m_rolling)
            m_rollCurrentTime += Time.deltaTime;

        // 구르기 중이었다면, 끝나는 시점을 체크
        if (m_rollCurrentTime > m_rollDuration)
            m_rolling = false;

        // 땅에 닿아있는지 확인
        if (!m_grounded && m_groundSensor.State())
        {
            m_grounded = true;
            m_animator.SetBool("Grounded", m_grounded);
        }

        // 떨어졌는지 확인
        if (m_grounded && !m_groundSensor.State())
        {
            m_grounded = false;
            m_animator.SetBool("Grounded", m_grounded);
        }

        // 입력 처리 (이동)
        float inputX = Input.GetAxis("Horizontal");
        // 방향 전환
        if (inputX > 0 && canMove == true) {
            // While the chat panel is open, the early return skips everything below it in this
            // frame, including quick slots and the roll cooldown countdown.
            if (ChatPanel.activeSelf) {
                m_animator.SetInteger("AnimState", 0);
                return;
            }
            m_facingDirection = 1;
        }
        else if (inputX < 0 && canMove == true) {
            if(ChatPanel.activeSelf) {
                m_animator.SetInteger("AnimState", 0);
                return;
            }
            m_facingDirection = -1;
        }

        // 이동
        if (!m_rolling && canMove == true) {
            if(ChatPanel.activeSelf) {
                return;
            }
            m_body2d.velocity = new Vector2(inputX * m_speed, m_body2d.velocity.y);
        }

        // Animator 파라미터 설정
        m_animator.SetFloat("AirSpeedY", m_body2d.velocity.y);

        // Wall Slide (벽에 닿아있을 때)
        m_isWallSliding = (m_wallSensorR1.State() && m_wallSensorR2.State()) || (m_wallSensorL1.State() && m_wallSensorL2.State());
        m_animator.SetBool("WallSlide", m_isWallSliding);

        // 다른 명령을 할 수 없는 상태들(스킬 사용시) - Q
        if(Input.GetKeyDown(KeyCode.Q) && isUltimateReady == true) {
            if(ChatPanel.activeSelf == true) {
                return;
            }

            if(skillEffectManager != null) {
                isUltimateReady = false;
                moveDelay = true;
                canMove = false;
                StartCoroutine(PlaySlashEffectSequence());
                StartCoroutine(ResetCanMove(1f));
                StartCoroutine(UltimateCooldownRoutine());
            }
            else {
                Debug.LogWarning("SkillEffectManager가 연결되지 않았습니다!");
            }
        }
        // 공격 - 좌클릭
        else if (Input.GetMouseButtonDown(0) && m_timeSinceAttack > 0.25f + 0.075f && !m_rolling && canMove == true)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }

            if(moveDelay == true) {
                return;
            }

            // moveDelay and canMove are cleared together after 0.3 s by ResetCanMove, so other
            // actions cannot interrupt the swing.
            moveDelay = true;
            canMove = false;
            StartCoroutine(ResetCanMove(0.3f));

            m_currentAttack++;

            // 콤보 초기화 로직
            if (m_currentAttack > 3)
                m_currentAttack = 1;

            // 마지막 공격 후 일정 시간이 지나면 콤보 초기화
            if (m_timeSinceAttack > 1.0f)
                m_currentAttack = 1;

            // 현재 공격 모션 실행
            m_animator.SetTrigger("Attack" + m_currentAttack);

            switch(m_currentAttack){
                case 1 :
                    audioSource.PlayOneShot(attack1Sfx, sfxVolume*0.35f);
                    break;
                case 2 :
                    audioSource.PlayOneShot(attack2Sfx, sfxVolume*0.35f);
                    break;
                default :
                    audioSource.PlayOneShot(attack3Sfx, sfxVolume*0.35f);
                    break;
            }
            // 공격 타이머 초기화
            m_timeSinceAttack = 0.0f;
        }
        // 특수 공격
        else if (Input.GetKeyDown("f") && !m_rolling && canMove == true)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }

            if(moveDelay == true) {
                return;
            }
            
            if (Time.time - lastSpecialAttackTime < specialAttackCooldown)
            {
                return; // 쿨타임 중에는 사용 불가
            }

            // Special attack costs 50 health, so it needs more than 50; at exactly 50 it is
            // refused and the cooldown is not started.
            if (statData.health <= 50f) 
            {
                Debug.Log("체력이 부족하여 특수 공격을 사용할 수 없습니다.");
                return;
            }

            moveDelay = true;
            canMove = false;
            StartCoroutine(ResetCanMove(0.5f));
            m_animator.SetTrigger("SpecialAttack");

            // 자신에게 피해를 줌 (체력 50 감소)
            hpManager.ApplyDamage(50, false);

            lastSpecialAttackTime = Time.time;
        }
        // 방어
        else if (Input.GetMouseButtonDown(1) && !m_rolling)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }
            
            if(moveDelay == true) {
                return;
            }
            moveDelay = true;
            canMove = false;
            StartCoroutine(ResetCanMove(0.5f));
            m_animator.SetTrigger("Block");
            m_animator.SetBool("IdleBlock", true);
            // Arguments go to BuffManager as given; this else-if chain allows the block only when
            // no higher-priority input fired this frame.
            buffManager.AddPercent(0, 3f, 0.4f);
        }
        // 방어 해제
        else if (Input.GetMouseButtonUp(1))
            m_animator.SetBool("IdleBlock", false);

        // 구르기 - 시프트키
        else if (Input.GetKeyDown(KeyCode.LeftShift) && !m_rolling && !m_isWallSliding && m_rollCooldownTimer <= 0f)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }
            // The tag is dropped to Untagged for 0.433 s, during which anything that looks for the
            // "Player" tag skips the hero.
            gameObject.tag = "Untagged";
            StartCoroutine(ChangeTag());
            
            m_rolling = true;
            m_rollCurrentTime = 0.0f;
            // The cooldown is counted down near the end of Update, so it only runs on frames that
            // reach that point.
            m_rollCooldownTimer = m_rollCooldown;

            m_animator.SetTrigger("Roll");
            m_body2d.velocity = new Vector2(m_facingDirection * m_rollForce, m_body2d.velocity.y);
        }

        // 버프 - U
        else if (Input.GetKeyDown(KeyCode.U) && !m_rolling && canMove == true && isWindmillReady == true)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }
                
            if(moveDelay == true) {
                return;
            }

            isWindmillReady = false;
            windMill.SetActive(true);
            m_animator.SetBool("WindMill", true);

            // useWindMill restores speed after 5 s, while WindMillCooldownRoutine separately
            // re-enables the key after windmillCooldown.
            StartCoroutine(useWindMill());
            StartCoroutine(WindMillCooldownRoutine());
        }
        // 점프
        else if (Input.GetKeyDown("space") && m_grounded && !m_rolling)
        {
            if(ChatPanel.activeSelf == true) {
                return;
            }
            
            m_animator.SetTrigger("Jump");
            
            if (jumpSfx != null && audioSource != null)
            {
                audioSource.PlayOneShot(jumpSfx, sfxVolume*2.5f);
            }
            
            m_grounded = false;
            m_animator.SetBool("Grounded", m_grounded);
            m_body2d.velocity = new Vector2(m_body2d.velocity.x, m_jumpForce);
            // Muting the ground sensor for 0.2 s stops it from reporting ground right after
            // take-off and resetting m_grounded.
            m_groundSensor.Disable(0.2f);
        }

        // 달리기
        else if (Mathf.Abs(inputX) > Mathf.Epsilon)
        {
            
            // Any horizontal input holds off idle for 0.05 s, so brief input gaps don't flicker
            // the run animation.
            m_delayToIdle = 0.05f;
            m_animator.SetInteger("AnimState", 1);

            if(move1Sfx != null && move2Sfx != null && audioSource != null && isPlayingMoveSound == false && m_grounded == true && canMove == true)
            {
                // moveCount alternates 1 and 2 through MoveSound, giving footstep 1, then 2, each
                // at least 0.5 s apart.
                if(moveCount <= 1)
                {
                    audioSource.PlayOneShot(move1Sfx, sfxVolume*0.35f);
                    StartCoroutine(MoveSound());
                }
                if(moveCount == 2)
                {
                    audioSource.PlayOneShot(move2Sfx, sfxVolume*0.35f);
                    StartCoroutine(MoveSound());
                }
            }
        }

        // 대기
        else
        {
            m_delayToIdle -= Time.deltaTime;
            if (m_delayToIdle < 0)
                m_animator.SetInteger("AnimState", 0);
        }

        if(m_rollCooldownTimer > 0f) {
            m_rollCooldownTimer -= Time.deltaTime;
        }

        // 퀵슬롯 입력 처리(1,2,3,4), 배열 할당으로 갯수 자유로움
        if (Input.GetKeyDown(KeyCode.Alpha1) && quickSlots.Length > 0) { quickSlots[0]?.UseItem(); }
        if (Input.GetKeyDown(KeyCode.Alpha2) && quickSlots.Length > 1) { quickSlots[1]?.UseItem(); }
        if (Input.GetKeyDown(KeyCode.Alpha3) && quickSlots.Length > 2) { quickSlots[2]?.UseItem(); }
        if (Input.GetKeyDown(KeyCode.Alpha4) && quickSlots.Length > 3) { quickSlots[3]?.UseItem(); }
    }

    /// <summary>
    /// 애니메이션 이벤트: 슬라이딩 먼지 이펙트 생성
    /// </summary>
  
    void AE_SlideDust()
    {
        Vector3 spawnPosition;

        if (m_facingDirection == 1)
            spawnPosition = m_wallSensorR2.transform.position;
        else
            spawnPosition = m_wallSensorL2.transform.position;

        if (m_slideDust != null)
        {
            GameObject dust = Instantiate(m_slideDust, spawnPosition, gameObject.transform.localRotation);
            dust.transform.localScale = new Vector3(m_facingDirection, 1, 1);
        }
    }

    /// <summary>
    /// 애니메이션 이벤트: 지정된 인덱스의 공격 히트박스 활성화
    /// </summary>
    public void TriggerAttackHitbox(int index)
    {
        GameObject targetHitbox = null;
        Vector3 defaultPos = Vector3.zero;

        // 실행할 히트박스 정보만 선택
        switch (index)
        {
            case 1:
                targetHitbox = Player_attackHitbox;
                defaultPos = hitbox1DefaultPos;
                break;
            case 2:
                targetHitbox = Player_attackHitbox2;
                defaultPos = hitbox2DefaultPos;
                break;
            case 3:
                targetHitbox = Player_attackHitbox3;
                defaultPos = hitbox3DefaultPos;
                break;
            case 4:
                targetHitbox = Player_attackHitbox4;
                defaultPos = hitbox4DefaultPos;
                break;
            default:
                return;
        }

        // 대상 히트박스가 할당되지 않았다면 종료
        if (targetHitbox == null) return;

        // -------------------------------------------------------
        // Back to the right-facing offset: facing left, the hero's localScale.x mirrors it
        // -------------------------------------------------------

        // 기본 위치를 실제 히트박스 로컬 위치에 적용
        targetHitbox.transform.localPosition = defaultPos;
    }

    /// <summary>
    /// 체력바 UI 업데이트
    /// </summary>
    public void HpUpdate(float health, float maxHealth)
    {
        // maxHealth of 0 would yield a non-finite fill amount.
        nowHpbar.fillAmount = health / maxHealth;
    }

    // --- 코루틴 및 기타 함수 ---

    /// <summary>
    /// 이동 제어 해제(기본값 true) 코루틴
    /// </summary>
    
    // canMove 해제
    IEnumerator ResetCanMove(float time) {
        yield return new WaitForSeconds(time);
        canMove = true;
        moveDelay = false;
    }

    // 무적시간, 감속으로 된 회오리에서 무적판정 조정
    IEnumerator ChangeTag() {
        yield return new WaitForSeconds(0.433f);
        this.gameObject.tag = "Player";
    }

    /// <summary>
    /// 발소리 재생 간격 제어 코루틴
    /// </summary>
    IEnumerator MoveSound() {
        moveCount++;
        if(moveCount > 2) {
            moveCount = 1;
        }
        isPlayingMoveSound = true;
        yield return new WaitForSeconds(0.5f);
        isPlayingMoveSound = false;
    }
    
    /// <summary>
    /// Q스킬 관련 코루틴: 캡쳐 관련 코드, 과제 영상 찍으려고 만든거 냅둠
    /// </summary>
    IEnumerator PlaySlashEffectSequence()
    {
        m_animator.SetTrigger("SpecialSlash");

        yield return new WaitForSeconds(0.3f);

        skillEffectManager.StartCaptureAndEffect();

        yield return new WaitForSeconds(0.4f);

        audioSource.PlayOneShot(UltAttackSfx, sfxVolume*0.25f);
    }
    
    /// <summary>
    /// Q스킬 관련 코루틴: 쿨타임 계산
    /// </summary>
    IEnumerator UltimateCooldownRoutine()
    {
        Debug.Log("Q 스킬 쿨타임 시작! (30초)");

        // 쿨타임 만큼 대기
        yield return new WaitForSeconds(ultimateSkillCooldown);

        // 쿨타임 끝
        isUltimateReady = true;
        Debug.Log("Q 스킬 사용 가능!");
    }

    IEnumerator WindMillCooldownRoutine()
    {
        Debug.Log("회오리 시전! (쿨타임 " + windmillCooldown + "초)");

        // 설정한 쿨타임 만큼 대기
        yield return new WaitForSeconds(windmillCooldown);

        // 쿨타임 해제
        isWindmillReady = true;
    }

    IEnumerator useWindMill()
    {
        // The speed in effect at the start is restored after 5 s, overwriting any other change
        // made to m_speed during that window.
        float swap_speed = m_speed;
        m_speed *= 1.5f;
        yield return new WaitForSeconds(5f);
        windMill.SetActive(false);
        m_animator.SetBool("WindMill", false);
        m_speed = swap_speed;
    }
}
