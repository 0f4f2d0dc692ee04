using UnityEngine;
using System.Collections;

/// <summary>
/// Hitbox on a child of a SkeletonAI. It deals the parent's normal damage once each time the player
/// enters the trigger.
/// </summary>
public class SkeletonAttack : MonoBehaviour
{
    // 외부에서 설정 가능
    public float resetDelay = 1.5f;  // 데미지 초기화 대기 시간
    public int damage = 33;

    private StatData myStatData;
    private bool canDamage = true;

    void Start()
    {
        // 부모 오브젝트에서 SkeletonAI 스크립트 가져오기
        SkeletonAI parentAI = GetComponentInParent<SkeletonAI>();
        // With no SkeletonAI above, myStatData stays null and every hit is skipped.
        if (parentAI != null)
        {
            myStatData = parentAI.statData; // 부모의 statData 가져오기
        }
        else
        {
            Debug.LogWarning("SlimeAI 컴포넌트를 찾을 수 없습니다!");
        }
    }

    // 오브젝트가 활성화될 때 실행
    void OnEnable()
    {
        canDamage = true; // 다시 데미지를 줄 수 있도록 설정
        Debug.Log("오브젝트가 켜졌습니다!");
    }

    private IEnumerator ResetCanDamage()
    {
        yield return new WaitForSeconds(resetDelay); // 1.5초 대기
        canDamage = true; // 데미지 허용
        Debug.Log("다시 데미지 줄 수 있음!");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // 플레이어와 충돌했는지 확인
        if (other.CompareTag("Player"))
        {
            Player3hp playerHp = other.GetComponent<Player3hp>();
            StatData playerStatData = other.GetComponent<HeroKnight>()?.statData;

            // The player's collider object itself must carry both Player3hp and HeroKnight, since
            // GetComponent does not search its parents.
            if (playerHp != null && playerStatData != null && myStatData != null)
            {
                DamageManager.DealDamage(myStatData, playerStatData, playerHp); // 데미지 
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp가 없어 데미지를 줄 수 없습니다!");
            }
        }
    }
}
