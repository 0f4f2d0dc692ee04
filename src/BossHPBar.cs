using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This builds the boss UI (HP bar, icon and name) at runtime under the given canvas, and shows it
/// only while the player is inside one of the boss's circle detection ranges.
/// </summary>
public class BossHpBar : MonoBehaviour
{
    public GameObject prfHpBar;
    public GameObject canvas;

    public string bossDisplayName = "BOSS NAME";
    private TextMeshProUGUI bossNameText;
    public TMP_FontAsset fontAsset;

    public Sprite bossIcon;
    private Image bossImage; // ✅ 보스 이미지 추가


    RectTransform hpBar;
    private Image hpBarFill;
    private MonsterBase monsterBase;

    public MonsterArea monsterArea; // ✅ MonsterAI에서 가져올 설정

    StatData statData;
    private float lastHp = -1f;
    public float height = 0.5f;
    void Start()
    {
        // ✅ monsterArea가 직접 Inspector에 할당되지 않았다면, 현재 오브젝트에서 가져오기
        if (monsterArea == null)
        {
            monsterArea = GetComponent<MonsterArea>();
        }

        // ✅ 보스 체력바 생성 (하늘 구분을 위해 위치 조정)
        hpBar = Instantiate(prfHpBar, canvas.transform).GetComponent<RectTransform>();
        // Anchor and pivot are at the top-center, so the bar hangs 75 units below the top edge of
        // the canvas.
        hpBar.anchorMin = new Vector2(0.5f, 1f);
        hpBar.anchorMax = new Vector2(0.5f, 1f);
        hpBar.pivot = new Vector2(0.5f, 1f);
        hpBar.anchoredPosition = new Vector2(0f, -75f);

        GameObject imageObj = new GameObject("BossImage");
        imageObj.transform.SetParent(canvas.transform, false);
        bossImage = imageObj.AddComponent<Image>();
        bossImage.sprite = bossIcon;

        // ✅ RectTransform 설정 (화면 좌측 상단 배치)
        RectTransform imageRect = imageObj.GetComponent<RectTransform>();
        imageRect.sizeDelta = new Vector2(55f, 55f); // 이미지 크기 조정
        imageRect.anchorMin = new Vector2(0.5f, 1f);
        imageRect.anchorMax = new Vector2(0.5f, 1f);
        // The icon's right edge is pinned 310 units left of the top-center, which puts it to the
        // left of the bar.
        imageRect.pivot = new Vector2(1f, 1f);
        imageRect.anchoredPosition = new Vector2(-310f, -20f);

        // ✅ 보스 이름 텍스트 (하늘 부분으로 이동)
        GameObject nameObj = new GameObject("BossNameText");
        nameObj.transform.SetParent(canvas.transform, false);



        bossNameText = nameObj.AddComponent<TextMeshProUGUI>();
        bossNameText.text = bossDisplayName;
        bossNameText.fontSize = 36;
        bossNameText.color = Color.red;
        bossNameText.alignment = TextAlignmentOptions.Left;
        if (fontAsset != null)
            bossNameText.font = fontAsset;


        RectTransform nameRect = bossNameText.rectTransform;
        nameRect.anchorMin = new Vector2(0.5f, 1f);
        nameRect.anchorMax = new Vector2(0.5f, 1f);
        nameRect.pivot = new Vector2(0.5f, 1f);
        nameRect.anchoredPosition = new Vector2(75f, -25f);
        nameRect.sizeDelta = new Vector2(750f, 50f);


        // The prefab must have a direct child named "hp_bar" with an Image, and without it the bar
        // never updates because Update returns early.
        Transform hpTransform = hpBar.Find("hp_bar");
        if (hpTransform != null)
        {
            hpBarFill = hpTransform.GetComponent<Image>();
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

            // 현재 계층 구조를 출력해서 어떤 이름이 있는지 확인
            Debug.Log("현재 계층 구조:");
            foreach (Transform child in hpBar)
            {
                Debug.Log("- " + child.name);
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

        // Caching the current HP lets Update redraw the fill only when health changes.
        lastHp = statData.health;
        UpdateHpBar();
    }
    void OnEnable()
    {
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(true);
            UpdateHpBar(); // 다시 활성화될 때 체력바도 갱신
        }
    }

    /// <summary>
    /// The icon and the name are hidden along with the bar, but OnEnable shows only the bar again
    /// until Update calls SetBossUIVisible.
    /// </summary>
    void OnDisable()
    {
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(false);
            bossNameText.gameObject.SetActive(false);
            bossImage.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (statData == null || hpBarFill == null)
            return;

        // ✅ monsterArea가 여전히 null인 경우 추가적으로 체크
        if (monsterArea == null)
        {
            return;
        }

        GameObject player = GameObject.FindWithTag("Player");
        if (player == null)
            return;

        bool playerInRange = false;

        // Only circle ranges count (the ones BossDetect watches), and the first one that contains
        // the player is enough to show the UI.
        foreach (var range in monsterArea.detectionRanges)
        {
            if (range.detect == MonsterArea.DetectionRange.detectType.Cirle)
            {
                Vector2 center = range.GetCenter(transform.position);
                float radius = range.radius;
                Vector2 playerPos = player.transform.position;

                if (Vector2.Distance(center, playerPos) <= radius)
                {
                    playerInRange = true;
                    break;
                }
            }
        }

        if (playerInRange)
        {
            SetBossUIVisible(true); // ✅ UI 보이게
        }
        else
        {
            SetBossUIVisible(false); // ✅ UI 숨기기
        }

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
            // Fill is the health ratio, for example 250/1000 gives 0.25, and it assumes maxHealth
            // is not zero.
            float fillAmount = statData.health / statData.maxHealth;
            hpBarFill.fillAmount = fillAmount;
        }
    }

    void OnDestroy()
    {
        if (hpBar != null)
        {
            Destroy(hpBar.gameObject);
        }
        if (bossNameText != null)
        {
            Destroy(bossNameText.gameObject);
        }
        if (bossImage != null)
        {
            Destroy(bossImage.gameObject);
        }
    }
    void SetBossUIVisible(bool visible)
    {
        hpBar.gameObject.SetActive(visible);
        bossNameText.gameObject.SetActive(visible);
        bossImage.gameObject.SetActive(visible); // ✅ 보스 이미지 표시/숨기기
    }
}
