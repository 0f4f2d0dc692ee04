using UnityEngine;

/// <summary>
/// Test zone that adds a "Burn" debuff on entering the trigger. Staying inside does not reapply it;
/// the player must leave and re-enter.
/// </summary>
public class debufftest4 : MonoBehaviour // ce 불붙음
{
    private StatData myStat;
    void Start()
    {

    }

    // Trigger에 닿았을 때 처리
    void OnTriggerEnter2D(Collider2D other)
    {
        // 충돌한 객체가 플레이어인지 확인
        if (other.CompareTag("Player"))
        {
            var buffManager = other.GetComponent<BuffManager>();

            // 디버프 적용
            buffManager.AddDebuff("Burn", 1f, 1f, 10f, 0f, 0f, 0f);

            Debug.Log("ㅇㅇ 적용함");

        }
    }
}
