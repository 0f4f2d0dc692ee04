using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 플레이어 씬이 로드되면 카메라를 활성화하여 화면에 표시하도록 처리합니다.
/// </summary>
public class PlayerCameraActivator : MonoBehaviour
{

    /// <summary>
    /// 플레이어 씬이 활성화될 때 카메라를 켜는 조건을 검사합니다.
    /// 단, 타이틀 씬이 먼저 로드된 상태라면 합치기 시점에 카메라를 키도록 건너뜁니다.
    /// </summary>
    void Start()
    {
        // 이 카메라는 player-scene 전용 카메라이므로 우선 비활성화
        Camera cam = GetComponent<Camera>();
        // Starts disabled so two cameras never render at once when the title scene is also loaded.
        if (cam != null) cam.enabled = false;

        // title-screen 씬이 이미 로드되어 있다면, 합치기 시점에서 카메라를 켤 예정이므로
        // 여기서는 아무 것도 하지 않음.
        if (!SceneManager.GetSceneByName("title-screen").isLoaded && cam != null)
        {
            cam.enabled = true; // 혹은 에디터 등 다른 씬에서 바로 쓸 때만 활성화
            Debug.Log("플레이어 카메라를 활성화했습니다.");
        }

    }


}
