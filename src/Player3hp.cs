using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using UnityEngine;

/// <summary>
/// 플레이어의 체력을 관리하는 스크립트
/// </summary>
public class Player3hp : MonoBehaviour
{
    // (주의) public float health, public float MaxHealth는 StatData로 이관됨
    public StatData statData;

    private Animator animator;
    public QuestManager QuestManager;
    public HeroKnight heroKnight;

    /// <summary>
    /// 게임 시작 시 체력을 초기화합니다.
    /// </summary>
    void Start()
    {
        animator = GetComponent<Animator>();
        if (statData == null)
        {
            Debug.LogWarning("[Player3hp] statData가 연결되어 있지 않습니다!");
            return;
        }
        statData.InitStats(); // 체력 초기화
    }

    /// <summary>
    /// 몬스터에게 받은 데미지를 반영하고 사망 여부를 확인합니다.
    /// </summary>
    /// <param name="damage">받을 피해량</param>
    public void ApplyDamage(float damage, bool HurtAnim = false)
    {
        // A second hit on a dead unit is ignored, so Die runs only once.
        if (statData == null) return;

        // 이미 체력이 0 이하라면 데미지를 주지 않음
        if (statData.health <= 0f) return;

        // 체력 감소
        statData.ModifyHp(-damage);

        // 체력이 0 이하로 떨어지면 사망 처리
        if (statData.health <= 0f)
        {
            Die();
        }
        else
        {
            // Passing true applies damage without playing the Hurt trigger.
            if (!HurtAnim)
            {
                animator.SetTrigger("Hurt");
                Debug.Log($"플레이어가 {damage} 데미지를 입었습니다. 현재 체력: {statData.health}");
            }
        }
    }

    /// <summary>
    /// 플레이어가 사망했을 때 실행할 로직을 처리합니다.
    /// </summary>
    private void Die()
    {
        Debug.Log("플레이어가 사망했습니다!");
        OnDeath();

        // 퀘스트 처치 카운트
        if (!statData.isPlayer)
        {
            QuestManager.Instance?.NotifyKill(statData.enemyCode);
            
            // === 룬 재화량 계산 + 지급 ===
            int leaReward = 0;

            // Under level 200 the reward starts at 2 and multiplies by 1.5 on each multiple of 10
            // and by 1.1 on other multiples of 3 below the level; level 4 gives ceil(2 × 1.1) = 3.
            if (statData.level < 200)
            {
                float runeInc = 2f;
                for (int i = 1; i < statData.level; i++)
                {
                    float calcVal = i % 10 == 0 ? 1.5f : (i % 3 == 0 ? 1.1f : 1f);
                    runeInc *= calcVal;
                }
                leaReward = Mathf.CeilToInt(runeInc);
            }
            else if (statData.level >= 500)
            {
                leaReward = 500000000;
            }
            else
            {
                // 200 ~ 499 구간 (Tier 2)
                float sumTrun = 0f;
                float trunRuneInc = 2f;
                for (int i = 1; i < 200; i++)
                {
                    float calcVal = i % 10 == 0 ? 1.5f : (i % 3 == 0 ? 1.1f : 1f);
                    trunRuneInc *= calcVal;
                    sumTrun += Mathf.Ceil(trunRuneInc);
                }

                float tierRuneInc = 0f;
                float[] baseRunes = new float[100]; // 1~100 레벨용 배열
                trunRuneInc = 2f;
                for (int i = 1; i <= 100; i++)
                {
                    float calcVal = i % 10 == 0 ? 1.5f : (i % 3 == 0 ? 1.1f : 1f);
                    trunRuneInc *= calcVal;
                    baseRunes[i - 1] = Mathf.Ceil(trunRuneInc);
                }

                for (int i = 0; i < (statData.level - 199); i++)
                {
                    // Base amounts exist only for the first 100 steps; later steps reuse the last
                    // one.
                    int baseIndex = Mathf.Min(i, 99);
                    float baseRune = baseRunes[baseIndex] * 2f; // 계산된 값에 x2 증폭
                    
                    float tierTwoInc = 1078000f;
                    int currentRealLevel = i + 200;
                    
                    // The flat per-level bonus rises by 500000 at real levels 300 and 400.
                    if (currentRealLevel >= 300 && currentRealLevel < 400)
                    {
                        tierTwoInc = 1578000f;
                    }
                    else if (currentRealLevel >= 400)
                    {
                        tierTwoInc = 2078000f;
                    }

                    tierRuneInc += tierTwoInc + baseRune;
                }
                
                leaReward = Mathf.CeilToInt(sumTrun + tierRuneInc);
            }

            HeroKnight playerScript = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>();
            if (playerScript != null && playerScript.statData != null)
            {
                System.Numerics.BigInteger currentLea = 0;
                // Rune is stored as a string; if it does not parse, no reward is added.
                if (System.Numerics.BigInteger.TryParse(playerScript.statData.rune, out currentLea))
                {
                    // BigInteger addition, so large totals do not overflow.
                    System.Numerics.BigInteger gained = currentLea + leaReward;
                    playerScript.statData.rune = gained.ToString();
                    Debug.Log($"[Rune] 몬스터 처치 → 룬 +{leaReward} 지급 (현재 보유: {playerScript.statData.rune})");
                }
                else
                {
                    Debug.LogWarning($"룬 파싱 실패: {playerScript.statData.rune}");
                }
            }
        }

        // HeroKnight가 있는 경우 사망 애니메이션 이벤트 흐름으로 위임
        if (heroKnight != null)
        {
            heroKnight.isControlLocked = true;
            animator.SetTrigger("Death");
        }
        else
        {
            // 일반 몬스터/보스 전용 흐름
            animator.SetTrigger("Death");
            StartCoroutine(Death());
        }
    }

    public event System.Action OnDeath = () => { };

    /// <summary>
    /// 사망 처리를 지연시키며 애니메이션 완료 후 오브젝트를 비활성화합니다.
    /// </summary>
    private IEnumerator Death()
    {
        // Waits for the Death state first, because normalizedTime read during the transition would
        // belong to the previous state.
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Death")); //애니메이션 이름

        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f); // 애니메이션끝나면
        Debug.Log("Death"); // 애니메이션 끝 나는 지점

        // Disabling first triggers MonsterBase.OnDisable and its respawn request before the drops
        // happen.
        this.gameObject.SetActive(false); // 게임 오브젝트 비활성화

        // 몬스터 아이템 드랍 스크립트
        MonsterDropper dropper = GetComponent<MonsterDropper>();
        if (dropper != null)
        {
            dropper.DropItems();
        }
        this.gameObject.SetActive(false); // 게임 오브젝트 비활성화
    }
}
