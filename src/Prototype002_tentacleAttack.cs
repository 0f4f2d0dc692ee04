/*
 * Deals scaled damage to the player when a tentacle trigger touches them. Start reads the
 * attacker's StatData from a Prototype002_AI on this object or a parent. Each trigger entry by a
 * Player-tagged collider multiplies that attack by coefficient and hands the result to
 * DamageManager.SpecialDamage.
 */
using UnityEngine;
using System.Collections;

public class Prototype002_tentacleAttack : MonoBehaviour
{
    private StatData myStatData;

    public float resetDelay = 1.5f;

    public float coefficient = 1.5f;

    private bool canDamage = true;

    void Start()
    {
        // 부모 오브젝트에서 Prototype002_AI 스크립트 가져오기
        Prototype002_AI parentAI = GetComponentInParent<Prototype002_AI>();
        if (parentAI != null)
        {
            myStatData = parentAI.statData; // 부모의 statData 가져오기
        }
        else
        {
            Debug.LogWarning("Prototype002_AI 컴포넌트를 찾을 수 없습니다!");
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

            // All three must exist; if Start found no parent AI, myStatData stays null and no hit
            // ever lands.
            if (playerHp != null && playerStatData != null && myStatData != null)
            {
                // Damage is TotalAttack times coefficient, e.g. 20 × 1.5 = 30; there is no
                // cooldown here, so every new trigger entry hits again.
                float coefficientDamage=myStatData.TotalAttack*coefficient;
                Debug.Log("플레이어 충돌 감지!");
                DamageManager.SpecialDamage(myStatData, coefficientDamage, playerStatData, playerHp); // 데미지
            }
            else
            {
                Debug.LogWarning("StatData 또는 Player3hp가 없어 데미지를 줄 수 없습니다!");
            }
        }
    }
}
