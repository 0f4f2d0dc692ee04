/*
 * Toggles an exit confirmation panel over the pause menu, keeping isCheckActive in step with the
 * panel and telling the UI manager which panel is on top. Escape only closes the panel while the
 * manager reports it as top UI and ConsumeEsc returns true.
 */
using UnityEngine;
using TMPro;

public class ExitGame : MonoBehaviour
{
    public GameObject ExitCheckUI;
    public GameObject pauseMenuUI;

    public UIManager uiManager;
    bool isCheckActive = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (uiManager.IsTopUI(ExitCheckUI))
            {
                // If ConsumeEsc returns false, the press is left alone and the panel stays open.
                if (uiManager.ConsumeEsc())
                {
                    if(isCheckActive)
                    DeactivateCheck();
                }
                else return;
            }
        }
    }
    public void QuitCheck()
    {
        if(isCheckActive)
        {
            DeactivateCheck();
        }
        else
        {
            ActivateCheck();
        }
    }


    public void DeactivateCheck()
    {
        ExitCheckUI.SetActive(false);
        // Closing hands top-UI status back to the pause menu panel.
        uiManager.SetTopUI(pauseMenuUI);
        isCheckActive = false;
        
    }
    public void ActivateCheck()
    {
        
        ExitCheckUI.SetActive(true);
        uiManager.SetTopUI(ExitCheckUI);
        isCheckActive = true;
    }
}
