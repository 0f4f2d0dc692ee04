using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionSliderUI : MonoBehaviour
{
    public Slider slider;        // 연결된 슬라이더
    public TMP_Text valueText;   // 슬라이더 값 표시용 텍스트
    public SliderType sliderType; // 배경음악 or 효과음 설정


    private HeroKnight heroKnight;        // 100프로 일때 50프로를 표시해야함

    void Start()
    {

        slider.onValueChanged.AddListener(OnSliderValueChanged); // 슬라이더 값 변경 감지
        heroKnight = FindObjectOfType<HeroKnight>();  //플레이어 가져오기

        // Called once at start so the label and volumes match the slider's saved or default value
        // before any change.
        OnSliderValueChanged(slider.value); // 시작 시 초기 값 표시

    }

    void OnSliderValueChanged(float value)
    {
        // 텍스트 업데이트
        valueText.text = (value * 100f).ToString("0") + "%";
       
        if (sliderType == SliderType.BGM)
        {
            PlayerPrefs.SetFloat("BGMVolume", value);
            // 배경음악 설정
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.SetBGMVolume(value); // 배경음악 볼륨 조정
            }
        }

        if (sliderType == SliderType.SFX && heroKnight != null)
        {

            // Doubled, so a slider at 0.5 gives sfxVolume 1.0 and at 1.0 gives 2.0.
            heroKnight.sfxVolume = value * 2f; //음향의 0.5일때 플레이어 목소리는 50프로가 되도록 -> 조정 (테스팅)

        }

    }
    
}
