/*
 * Opens the level-up panel when the player is inside this trigger and presses E, passing the panel
 * the player's stat data first. Leaving the trigger clears the in-range flag and hides the panel
 * if it is open.
 */
using UnityEngine;

public class LevelUpShrine : MonoBehaviour
{
    public GameObject levelUpPanel;
    private bool playerInRange = false;

    void Update()
    {
        // The activeSelf check stops a second E press from calling SetStatData again and resetting
        // the previewed level while the panel is open.
        if (playerInRange && Input.GetKeyDown(KeyCode.E) && !levelUpPanel.activeSelf)
        {
            OpenLevelUpUI();
        }
    }

    private void OpenLevelUpUI()
    {
        var player = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>();
        var ui = levelUpPanel?.GetComponent<LevelUpUI>();

        if (player != null && ui != null)
        {
            ui.SetStatData(player.statData);
            levelUpPanel.SetActive(true);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
            Debug.Log("[Shrine] 플레이어 감지됨. E키로 레벨업 UI 열 수 있음.");
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
            Debug.Log("[Shrine] 플레이어 축복 범위 벗어남.");

            if (levelUpPanel.activeSelf)
            {
                levelUpPanel.SetActive(false);
                Debug.Log("[Shrine] 레벨업 UI 자동 종료");
            }
        }
    }
}
