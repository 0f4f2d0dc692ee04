using UnityEngine;

public class pauseUI : MonoBehaviour
{
    public GameObject pauseMenuUI; //게임오브젝트 인스펙터창
    public GameObject exitCheckUI; //게임오브젝트 인스펙터창
    public UIManager uiManager;  // UIManager 연결
    private bool isPaused = false; //상태를 추적할 필요가 있으므로 변수를 사용하여 상태 저장

    void Update()
    {
        // ESC is ignored while another panel such as options is on top; the pause menu toggles
        // only when it is itself top UI.
        if (Input.GetKeyDown(KeyCode.Escape) && (!pauseMenuUI.activeSelf || uiManager.IsTopUI(pauseMenuUI)) && uiManager.ConsumeEsc())
        {
            if (!pauseMenuUI.activeSelf) // pauseMenuUI가 비활성화 상태
            {
                Pause();  // ESC 키를 누르면 일시정지하고 UI 표시
            }
            else if(uiManager.IsTopUI(pauseMenuUI)) // pauseMenuUI가 활성화 상태
            {
                if (isPaused)
                {
                    Resume();  // 다시 ESC 키를 누르면 일시정지 해제하고 UI 숨기기
                }
                else
                {
                    Pause();
                }
            }
            
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false); // UI 숨기기
        // timeScale 0 stops Update movement using deltaTime and WaitForSeconds coroutines; Resume
        // must restore it to 1.
        Time.timeScale = 1f;          // 게임 재개
        isPaused = false;             
    }

    private void Pause()
    {
        pauseMenuUI.SetActive(true); // UI 표시
        // Marks the pause menu as top UI so options and pause panels share ESC handling.
        uiManager.SetTopUI(pauseMenuUI);
        Time.timeScale = 0f;         // 게임 일시정지
        isPaused = true;             
    }

    public void QuitGame()
    {
        
        Debug.Log("게임 종료");
        Application.Quit();
        
    }
}
