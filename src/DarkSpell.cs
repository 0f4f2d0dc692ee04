using System.Collections;
using UnityEngine;

public class DarkSpell : MonoBehaviour
{
    public float speed = 5f;              // 초당 이동 속력
    private Transform target;             // 추적할 플레이어
    private StatData attackerStat;     // 공격자 스탯 (몬스터1~4)
    private Animator animator;            // 동작 애니메이터
    private bool hasDealtDamage = false;  // 중복 대미지 방지 플래그
    
    // 초기화 함수 (생성 후 즉시 호출)
    public void Initialize(Transform playerTarget, StatData casterStat)
    {
        target = playerTarget;
        attackerStat = casterStat;
    }

    private void Start()
    {
        // 동작 애니메이터 가져오기
        animator = GetComponent<Animator>();
        if (animator != null)
        {
            // 애니메이션 끝날 때까지 기다린 후 파괴
            StartCoroutine(DestroyAfterAnimation());
        }
        else
        {
            Debug.LogWarning("[DarkSpell] Animator가 없어 2초 후 강제 삭제");
            Destroy(gameObject, 2f);
        }
        // 스프라이트 크기 확대
        transform.localScale = new Vector3(4f, 5f, 2f); 
    }

    private void Update()
    {
        // This also catches a destroyed target and an uninitialized spell, so Initialize must run
        // before the first Update.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
    }
    /// 동작 애니메이션이 재생을 마친 후 스프라이트 삭제
    private IEnumerator DestroyAfterAnimation()
    {
        // normalizedTime counts completed plays of the current state on layer 0, so reaching 1
        // means the first play has finished, even for a looping state.
        yield return new WaitUntil(() =>
            animator != null &&
            animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f
        );
        // 애니메이션 종료 후 바로 스프라이트 삭제
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // 이미 충돌 처리되면 추가 처리 방지
        if (hasDealtDamage)
            return;
        // 플레이어와 충돌을 체크해 대미지 처리
        if (other.CompareTag("Player"))
        {
            Player3hp playerHealth = other.GetComponent<Player3hp>();
            HeroKnight heroKnight = other.GetComponent<HeroKnight>();
            StatData targetStat = heroKnight?.statData;

            if (playerHealth != null && targetStat != null && attackerStat != null)
            {
                DamageManager.DealDamage(attackerStat, targetStat, playerHealth);
                Debug.Log("[DarkSpell] 플레이어 명중! 데미지 적용 완료");
                // The flag is set only after damage is applied, so a Player-tagged collider
                // without health or stats does not use up the single hit.
                hasDealtDamage = true;
            }
        }
    }
}
