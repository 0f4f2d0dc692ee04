using UnityEngine;

/// <summary>
/// Remembers the top UI panel and grants the Escape press once a frame, so one press closes only
/// the top panel, whichever of options, exit and pauseUI updates first.
/// </summary>
public class UIManager : MonoBehaviour
{
    private GameObject topUI;
    private int escFrame = -1;

    public void SetTopUI(GameObject ui)
    {
        topUI = ui;
        Debug.Log("[UIManager] Top UI: " + ui.name);
    }

    public bool IsTopUI(GameObject ui)
    {
        return topUI == ui;
    }

    // 한 프레임에 처음 부른 쪽만 true
    public bool ConsumeEsc()
    {
        if (escFrame == Time.frameCount) return false;
        escFrame = Time.frameCount;
        return true;
    }
}
