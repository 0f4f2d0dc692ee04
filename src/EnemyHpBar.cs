/*
 * Gives a monster a screen-space health bar. Start creates the bar under a Canvas, finds its
 * hp_bar fill image and takes the StatData from the MonsterBase on the same object. Each frame,
 * Update moves the bar above the monster and refreshes the fill only when health has changed since
 * the last frame. The bar lives under the canvas, not under the monster, so enabling, disabling
 * and destroying the monster are passed on to it by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.VirtualTexturing;

public class EnemyHpBar : MonoBehaviour
{
    private RectTransform hpBar;
    private MonsterBase monsterBase;
    private StatData statData; // 동적으로 할당될 StatData 참조

    public GameObject prfHpBar;
    public GameObject canvas;
    public float height = 0.5f; // 체력바 높이 설정

    private UnityEngine.UI.Image hpBarFill; // hp_bar의 Image 컴포넌트

    // Start is called before the first frame update
    void Start()
    {
        if (canvas == null)
        {
            // Falls back to an active Canvas found in the scene. Without one, no bar is created,
            // and Update returns early because the fill image stays null.
            canvas = FindObjectOfType<Canvas>()?.gameObject;
            if (canvas == null)
            {
                Debug.LogError("[EnemyHpBar] Canvas가 할당되지 않았고, Scene에서도 찾지 못했습니다.");
                return;
            }
        }

        hpBar = Instantiate(prfHpBar, canvas.transform).GetComponent<RectTransform>();
        // Find the actual hp_bar component inside bghp_bar
        Transform hpFillTransform = hpBar.Find("hp_bar");
        if (hpFillTransform != null)
        {
            hpBarFill = hpFillTransform.GetComponent<UnityEngine.UI.Image>();
            if (hpBarFill == null)
            {
                Debug.LogError("hp_bar에 Image 컴포넌트가 없습니다!");
            }
            else
            {
                Debug.Log("hp_bar의 Image 컴포넌트를 찾았습니다.");
            }
        }
        else
        {
            Debug.LogError("bghp_bar 안에서 hp_bar를 찾을 수 없습니다!");
            // Debug: List all children
            Debug.Log("현재 계층 구조:");
            foreach (Transform child in hpBar)
            {
                Debug.Log($"- {child.name}");
            }
        }

        monsterBase = GetComponent<MonsterBase>();
        if (monsterBase == null)
        {
            Debug.LogError("MonsterBase component not found on " + gameObject.name);
            return;
        }
        statData = monsterBase.GetStatData();
        if (statData == null)
        {
            Debug.LogError("StatData not found in MonsterBase on " + gameObject.name);
            return;
        }

        // Seeding lastHp with the current health keeps the first Update frame from redrawing when
        // nothing has changed.
        lastHp = statData.health;
        UpdateHpBar();
    }

    void OnEnable()
    {
        // OnEnable runs before Start, when no bar exists yet, so the first enable is skipped and
        // Start does the first draw.
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(true);
            UpdateHpBar();
        }
    }

    void OnDisable()
    {
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(false);
        }
    }

    private float lastHp = -1; // 이전 체력 값을 저장    

    // Update is called once per frame
    void Update()
    {
        if (statData == null || hpBarFill == null) return;

        // The world point that lies height units above the monster is turned into pixel
        // coordinates and used directly as the bar's anchored position.
        Vector2 barPos = Camera.main.WorldToScreenPoint(
            new Vector3(transform.position.x, transform.position.y + height, 0));
        // 몬스터 머리 위 체력바
        hpBar.anchoredPosition = barPos;

        // HP가 변경되었을 때만 체력바 업데이트
        if (lastHp != statData.health)
        {
            UpdateHpBar();
            lastHp = statData.health;
        }
    }

    void UpdateHpBar()
    {
        if (statData != null && hpBarFill != null)
        {
            // 현재 체력 비율 계산
            float hpPercentage = statData.health / statData.maxHealth;

            // hp_bar의 Image 컴포넌트에 비율 적용
            hpBarFill.fillAmount = hpPercentage;
        }
    }

    void OnDestroy()
    {
        if (hpBar != null)
        {
            Destroy(hpBar.gameObject);
        }
    }
}
