using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Q skill effect: captures the screen onto effectImage and shows the slash (the player's child
/// that carries PlayerUltSkill) for slashDuration, then hides it.
/// </summary>
public class SkillCaptureEffect : MonoBehaviour
{
    public Image effectImage;          // 캡처 화면을 표시할 이미지
    public GameObject slash;           // PlayerUltSkill 판정 오브젝트
    public float slashDuration = 0.5f; // 베기 판정 유지 시간

    public void StartCaptureAndEffect()
    {
        StartCoroutine(CaptureAndEffect());
    }

    IEnumerator CaptureAndEffect()
    {
        Texture2D shot = ScreenCapture.CaptureScreenshotAsTexture();
        effectImage.sprite = Sprite.Create(shot, new Rect(0, 0, shot.width, shot.height), new Vector2(0.5f, 0.5f));
        slash.SetActive(true);
        Debug.Log("[SkillCaptureEffect] 화면 캡처, 베기 발동");

        yield return new WaitForSeconds(slashDuration);
        slash.SetActive(false);
    }
}
