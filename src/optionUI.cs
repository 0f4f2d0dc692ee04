using UnityEngine;

/// <summary>
/// Options panel on top of the pause menu; closing it hands the top UI slot back to the pause menu.
/// </summary>
public class optionUI : MonoBehaviour
{
    public GameObject OptionUI;
    public GameObject pauseMenuUI;
    public UIManager uiManager;  // UIManager 연결

    private bool isCheckActive = false;  // UI 활성화 상태 저장


    void Update()
    {
        // ESC 키가 눌렸을 때 처리
        if (Input.GetKeyDown(KeyCode.Escape) && uiManager.IsTopUI(OptionUI) && uiManager.ConsumeEsc())
        {
            
            if (isCheckActive)
            {
                
                // 현재 UI가 활성화 상태라면 종료
               
                DeactivateCheck();
            }

          
        }
    }



    // Quit 버튼을 눌렀을 때 UI 표시
    public void QuitCheck()
    {
        // 이미 Quit UI가 열려 있으면 종료
        if (isCheckActive)
        {
            DeactivateCheck();
        }
        else
        {
            // Quit UI가 닫혀 있으면 활성화
            ActivateCheck();
        }

    }

    public void DeactivateCheck()
    {
       
        OptionUI.SetActive(false);
        // Returning top UI to the pause menu lets its next ESC resume the game.
        uiManager.SetTopUI(pauseMenuUI);
        isCheckActive = false;
    }

    public void ActivateCheck()
    {
        OptionUI.SetActive(true);

        uiManager.SetTopUI(OptionUI);

        isCheckActive = true;
    }
}
