using UnityEngine;

/// <summary>
/// Test zone that adds a "miniPoison" debuff on entering the trigger. It has the same arguments as
/// the poison zone, and only the debuff name differs.
/// </summary>
public class debufftest1 : MonoBehaviour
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
            buffManager.AddDebuff("miniPoison", 1f, 1f, 10f, 0f, 0f, 0f);

            Debug.Log("ㅇㅇ 적용함");

        }
    }
}
