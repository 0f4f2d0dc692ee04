/*
 * Each frame sets the body's gravity scale to newGravity while Scene-1 is loaded and title-screen
 * is not, and to defaultGravity otherwise. With the default of -1, the body drifts upward in that
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement; // ✅ SceneManager 사용을 위해 추가

public class SwimGravity : MonoBehaviour
{
    [Header("중력 값 설정")]
    public float newGravity = -1.0f; // 해당 씬에서 적용할 중력 값
    public float defaultGravity = 1.0f; // 원래 중력 값

    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (rb == null)
        {
            Debug.LogError("Rigidbody2D 컴포넌트를 찾을 수 없습니다!");
        }
    }

    private void Update()
    {
        // Checks loaded state by scene name, so it also counts scenes loaded additively.
        bool isTitleScene = SceneManager.GetSceneByName("title-screen").isLoaded;
        bool isTutorialScene = SceneManager.GetSceneByName("Scene-1").isLoaded;

        if (!isTitleScene && isTutorialScene)
        {
            rb.gravityScale = newGravity;
        }
        else
        {
            rb.gravityScale = defaultGravity;
        }
    }
}
