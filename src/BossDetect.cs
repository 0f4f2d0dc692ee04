using UnityEngine;
using Cinemachine;

/// <summary>
/// Widens the virtual camera to newOrthoSize while any Boss-tagged object is inside a watched
/// range, and restores oldOrthoSize otherwise.
/// </summary>
public class BossDetect : MonoBehaviour
{
    // 감지 여부를 판단할 MonsterArea 참조 (Inspector에서 할당하거나 GetComponent로 시도)
    public MonsterArea monsterArea;

    public string cameraName = "Player Camera";
    public float oldOrthoSize = 5f;
    public float newOrthoSize = 10f;

    private CinemachineVirtualCamera vcam;

    void Start()
    {
        // cameraName을 이용해 오브젝트를 검색
        GameObject camObj = GameObject.Find(cameraName);
        if (camObj != null)
        {
            vcam = camObj.GetComponent<CinemachineVirtualCamera>();
            if (vcam != null)
            {
                Debug.Log($"[성공] 카메라 '{cameraName}'의 OrthoSize를 {newOrthoSize}로 설정했습니다.");
            }
            else
            {
                Debug.LogWarning("해당 오브젝트에 CinemachineVirtualCamera 컴포넌트가 없습니다.");
            }
        }
        else
        {
            Debug.LogWarning("이름이 '" + cameraName + "'인 카메라 오브젝트를 찾을 수 없습니다.");
        }

        // monsterArea가 Inspector에서 할당되지 않았다면 GetComponent로 가져옴
        if (monsterArea == null)
        {
            monsterArea = GetComponent<MonsterArea>();
        }
    }

    void Update()
    {
        // monsterArea 또는 카메라가 없으면 아무 작업도 하지 않음
        if (monsterArea == null || vcam == null)
            return;

        // "Boss" 태그가 붙은 모든 오브젝트를 조회
        GameObject[] bossObjs = GameObject.FindGameObjectsWithTag("Boss");
        bool bossDetected = false;

        // MonsterArea에 등록된 Detection Range 중 detect가 기본값인 영역만 체크
        foreach (MonsterArea.DetectionRange range in monsterArea.detectionRanges)
        {
            // Only ranges whose detect field holds its type's default value are watched.
            if (range.detect == default)
            {
                Vector2 center = range.GetCenter(transform.position);
                float radius = range.radius;

                foreach (GameObject boss in bossObjs)
                {
                    if (boss == null) continue;

                    Vector2 bossPos = boss.transform.position;
                    // Distance is in 2D, ignoring z. A boss exactly on the radius counts as
                    // inside.
                    if (Vector2.Distance(center, bossPos) <= radius)
                    {
                        bossDetected = true;
                        break;
                    }
                }

                if (bossDetected)
                    break;
            }
        }

        // 감지 결과에 따라 카메라의 OrthoSize 변경
        vcam.m_Lens.OrthographicSize = bossDetected ? newOrthoSize : oldOrthoSize;
    }
}
