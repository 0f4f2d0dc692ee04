/*
 * Keeps the portal hidden at start, then shows it on any frame in which no object tagged
 * TutorialClear can be found.
 */
using UnityEngine;

public class BossClearPotal : MonoBehaviour
{
    public GameObject potal;
    void Start()
    {
        potal.SetActive(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindWithTag("TutorialClear"))
        {
            return;
        }
        else potal.SetActive(true);
    }
}
