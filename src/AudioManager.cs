using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This is a persistent singleton that swaps the BGM clip on each scene load, but only when the
/// clip changes, so the track keeps playing across scenes that share it.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance; // Singleton 패턴
    private AudioSource audioSource;

    public AudioClip defaultClip; // 기본 BGM

    void Awake()
    {
        // Singleton 패턴 적용 (중복 방지)
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded; // 씬 변경 감지
            audioSource = GetComponent<AudioSource>();
            
        }
        else
        {
            // A duplicate instance from a reloaded scene destroys itself, so the first instance
            // keeps the music and the sceneLoaded subscription.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // ✅ AudioSource 가져오기
        audioSource = GetComponent<AudioSource>();

        // ✅ 기본 BGM 설정: OnSceneLoaded runs before Start, so a scene's clip is kept
        if (audioSource.clip == null) audioSource.clip = defaultClip;


        // ✅ 저장된 볼륨 값을 불러오기 (기본 볼륨 = 1f)
        float savedVolume = PlayerPrefs.GetFloat("BGMVolume", 1.0f);
        // The volume comes from the "BGMVolume" PlayerPrefs key, and full volume is used when that
        // key has never been saved.
        audioSource.volume = savedVolume;

        audioSource.Play();
    }
    // ✅ 씬이 변경되면 자동으로 상황에 맞는 BGM 재생
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // ✅ 씬이 변경될 때도 오디오 소스가 null이면 다시 설정
        if (audioSource == null)
        {
            Debug.LogWarning("AudioSource is null in OnSceneLoaded!");
            audioSource = GetComponent<AudioSource>();
        }

        AudioClip newClip = GetClipForScene(scene.name);
        // If the clip already matches, it is not replayed, so the music does not restart when
        // moving between scenes that use the same track.
        if (newClip != null && audioSource.clip != newClip)
        {
            audioSource.clip = newClip;
            audioSource.Play();
        }
    }

    // ✅ 씬 별 BGM을 설정
    private AudioClip GetClipForScene(string sceneName)
    {
        switch (sceneName)
        {
            // These are Resources paths, so the clips must be under a Resources/Wav folder with
            // exactly these names, and a missing file returns null, which keeps the current clip.
            case "SampleScene":
                return Resources.Load<AudioClip>("Wav/Pixel 5");
            case "Scene-1":
                return Resources.Load<AudioClip>("Wav/Pixel 7");
            case "Scene-3":
                return Resources.Load<AudioClip>("Wav/Pixel 9");
            case "Scene-4":
                return Resources.Load<AudioClip>("Wav/Pixel 11");
            case "Scene-2":
                return Resources.Load<AudioClip>("Wav/Pixel 14");
            case "Player":
                return null; // only ever loaded beside a map, whose clip it keeps
            default:
                return defaultClip;  // 기본 BGM 반환
        }
    }

    public void SetBGMVolume(float volume)
    {
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
    }
    /// <summary>
    /// Unsubscribe so that a destroyed duplicate or instance is no longer called on scene loads.
    /// </summary>
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded; // 씬 변경 감지 해제
    }
}
