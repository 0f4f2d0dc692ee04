/*
 * Destroys the host GameObject whenever its public destroyEvent method is called.
 */
using UnityEngine;

public class DestroyEvent_HeroKnight : MonoBehaviour
{
    public void destroyEvent()
    {
         Destroy(gameObject);
    }

}
