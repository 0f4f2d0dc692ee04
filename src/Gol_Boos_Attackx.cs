using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss trigger hitbox with flat damage. It hits at most once per resetDelay and re-arms whenever
/// the object is enabled.
/// </summary>
public class Gol_Boos_Attackx : MonoBehaviour
{
    public float resetDelay = 3f; // 데미지 재적용 대기 시간
    public int damage = 10; // 데미지 양
    private bool canDamage = true; // 데미지 적용 가능 여부

    void OnEnable()
    {
        // 오브젝트가 활성화되면 데미지를 줄 수 있도록 설정
        canDamage = true;
        Debug.Log("오브젝트가 켜졌습니다!");
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Enemy에게 데미지 부여 (예: EnemyHealth 컴포넌트가 있는지 확인)
        if (other.CompareTag("Player") && canDamage)
        {
            Player3hp enemyHealth = other.GetComponent<Player3hp>();
            if (enemyHealth != null)
            {
                // Only Player3hp is needed here. No StatData lookup is made.
                enemyHealth.ApplyDamage(damage, false);
                Debug.Log("플레이어 데미지 받음!");
                canDamage = false; // 데미지 방지
                StartCoroutine(ResetCanDamage());
            }
        }
    }
    private IEnumerator ResetCanDamage()
    {
        yield return new WaitForSeconds(resetDelay);
        canDamage = true;
        Debug.Log("다시 데미지 줄 수 있음!");
    }
}
