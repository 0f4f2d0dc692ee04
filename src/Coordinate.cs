using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between levels by unloading every scene except "Player" and loading the target scene
/// additively.
/// </summary>
public class Coordinate : MonoBehaviour
{
    public Vector2 teleportPosition = new Vector2(-7, -112.5f);
    public bool onetime;
    public string LoadScene; //로드 할 씬 이름

    public void load()
    {
        // Once used, later calls do nothing unless onetime is reset.
        if (onetime)
        {
            return;
        }
        onetime = true;

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
                
            // 이름이 "Player"인 씬만 제외하고 나머지는 언로드
            if (scene.name != "Player")
            {
                // The unload is asynchronous, so old scenes can still be loaded while the new
                // scene arrives.
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        // 새 씬 로드
        SceneManager.LoadScene(LoadScene, LoadSceneMode.Additive);

        // "Player" 씬이 로드되어 있지 않다면 추가 로드
        if (!SceneManager.GetSceneByName("Player").isLoaded)
        {
            Debug.Log("플레이어 씬을 새로 로드했습니다.");
            SceneManager.LoadScene("Player", LoadSceneMode.Additive);
        }
    }

}
