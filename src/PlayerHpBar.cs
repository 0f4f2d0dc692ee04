using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 플레이어의 HP 바 UI를 동적으로 생성하고 체력 수치를 갱신합니다.
/// </summary>
public class PlayerHpBar : MonoBehaviour
{
    public GameObject prfHpBar;
    public GameObject canvas;


    public Image nowHpbar;//플레이어 hpbar

    private GameObject hpBarInstance; // 생성된 hpBar 인스턴스 저장
    RectTransform hpBar;

    /// <summary>
    /// UI Canvas에 플레이어 HP 바를 생성하고 위치와 크기를 초기화 합니다.
    /// </summary>
    void Start()
    {
        // A new bar is made under the given canvas each time this runs, and kept in hpBarInstance.
        hpBarInstance = Instantiate(prfHpBar, canvas.transform);

        hpBar = hpBarInstance.GetComponent<RectTransform>(); // 생성된 인스턴스의 RectTransform을 가져옴

        // The prefab needs a child named "hp_bar" with an Image, or this throws.
        nowHpbar = hpBarInstance.transform.Find("hp_bar").GetComponent<Image>();


        // Anchor 설정 : 캔버스 좌측 상단 기준으로 X = 50 , Y = -50
        hpBar.anchorMin = new Vector2(0, 1); // 0이 -, 1이 + 왼쪽 위 기준
        hpBar.anchorMax = new Vector2(0, 1);
        hpBar.pivot = new Vector2(0, 1); // Pivot 설정
        // With anchor and pivot both at the top-left, the bar sits 50 units right and 50 down from
        // the canvas corner.
        hpBar.anchoredPosition = new Vector2(50, -50); // 캔버스 좌측 상단 기준
        hpBar.sizeDelta = new Vector2(10, 1); // (10,1 로 기본설정)
    }
    

    /// <summary>
    /// 플레이어 체력이 변경될 때 HP 바의 채움 비율을 업데이트 합니다.
    /// </summary>
    /// <param name="health">현재 체력</param>
    /// <param name="maxHealth">최대 체력</param>
    public void HpUpdate(float health, float maxHealth) // 이벤트 타이밍에 실행
    {
        // 30 of 120 health gives a fill of 0.25; a maxHealth of 0 gives a non-finite result.
        nowHpbar.fillAmount = health/maxHealth;
    }
}
