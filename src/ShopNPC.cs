/*
 * Opens the shop through the shared ShopUI instance when E is pressed while a Player-tagged
 * collider is inside this object's 2D trigger, and hides the panel once the player leaves.
 */
using UnityEngine;

public class ShopNPC : MonoBehaviour
{
    public GameObject ShopPanel;

    private bool playerInRange = false;
    private ShopUI ShopUI;

    void Update()
    {
        if (playerInRange && Input.GetKeyDown(KeyCode.E))
        {
            // Pressing E while the panel is already showing does nothing, so the shop is not
            // reopened on top of itself.
            if (!ShopPanel.activeSelf)
            {
                OpenShopUI();
            }
        }
    }

    void OpenShopUI()
    {
        ShopUI.Instance.OpenShop(new int[] { 100, 1, 3, 5, 8, 66, 74, 75, 76, 77, 71, 70});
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

            // Hiding the panel here keeps the shop from staying open after the player walks out of
            // range.
            if (ShopPanel.activeSelf)
            {
                ShopPanel.SetActive(false);
                Debug.Log("[Shrine] 레벨업 UI 자동 종료");
            }
        }
    }
}
