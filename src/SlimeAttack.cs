/*
 * Lets a slime's own body hurt the player in two ways. Contact through OnCollisionStay2D repeats
 * every physics step while touching, so it is gated by canDamage: it lands once, then reopens
 * after resetDelay. Trigger entry deals damage on every entry with no gate. Both use the
 * attacker's StatData, which Start takes from a SlimeAI on the same object.
 */
using UnityEngine;
using System.Collections;

public class SlimeAttack : MonoBehaviour
{
    // 외부에서 설정 가능
    public float resetDelay = 1.5f;  // 데미지 초기화 대기 시간
    public int damage = 33;

    private StatData myStatData;
    private bool canDamage = true;

    void Start()
    {
        // 같은 오브젝트에서 SlimeAI 스크립트 가져오기
        SlimeAI parentAI = GetComponent<SlimeAI>();
        if (parentAI != null)
        {
            myStatData = parentAI.statData; // SlimeAI의 statData 가져오기
        }
        else
        {
            Debug.LogWarning("SlimeAI 컴포넌트를 찾을 수 없습니다!");
        }
    }

    // 오브젝트가 활성화될 때 실행
    void OnEnable()
    {
        // Unity stops running coroutines when the object is deactivated, so a pending
        // ResetCanDamage could leave canDamage false; re-enabling restores it.
        canDamage = true; // 다시 데미지를 줄 수 있도록 설정
        Debug.Log("오브젝트가 켜졌습니다!");
    }

    void OnCollisionStay2D(Collision2D other)
    {
        // 플레이어와 충돌했는지 확인
        if (other.collider.CompareTag("Player") && canDamage)
        {
            Player3hp playerHp = other.collider.GetComponent<Player3hp>();
            StatData playerStatData = other.collider.GetComponent<HeroKnight>()?.statData;

            if (playerHp != null && playerStatData != null && myStatData != null)
            {
                DamageManager.DealDamage(myStatData, playerStatData, playerHp);
                Debug.Log("플레이어 데미지 받음!");
                
                // Clearing the flag before starting the timer blocks the repeated stay callbacks;
                // with resetDelay 1.5 the next contact hit comes 1.5 s later.
                canDamage = false; // 대미지 허용 x
                StartCoroutine(ResetCanDamage()); // 1.5초뒤 다시 대미지가능
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp 또는 HeroKnight가 없어 데미지를 줄 수 없습니다.");
            }
        }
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
