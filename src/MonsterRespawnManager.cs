using System.Collections;
using UnityEngine;

/// <summary>
/// Brings a disabled monster back at its spawn point with full health after its respawn time.
/// </summary>
public class MonsterRespawnManager : MonoBehaviour
{
    public static MonsterRespawnManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void StartRespawn(GameObject monster, float respawnTime, Vector3 position)
    {
        StartCoroutine(Respawn(monster, respawnTime, position));
    }

    IEnumerator Respawn(GameObject monster, float respawnTime, Vector3 position)
    {
        yield return new WaitForSeconds(respawnTime);

        // 그 사이 씬이 언로드되어 파괴된 몬스터는 건너뜀
        if (monster == null) yield break;

        monster.transform.position = position;
        monster.GetComponent<MonsterBase>().GetStatData().InitStats(); // 체력 0이면 최대치로 회복
        monster.SetActive(true);
        Debug.Log($"[MonsterRespawnManager] {monster.name} 리젠 완료");
    }
}
