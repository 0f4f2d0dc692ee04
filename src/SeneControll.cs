using UnityEngine;

public class SeneControll : MonoBehaviour
{
    public string sceneName;

    public void ChangeScene()
    {
        // The chosen scene name is saved under the "SampleScene" key before loading, so it can
        // still be read after the switch.
        PlayerPrefs.SetString("SampleScene", sceneName);
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
