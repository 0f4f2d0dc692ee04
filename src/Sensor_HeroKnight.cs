/*
 * Counts non-trigger colliders overlapping this trigger and reports contact through State; Disable
 * hides that contact for a set time.
 */
using UnityEngine;

public class Sensor_HeroKnight : MonoBehaviour
{

    private int m_ColCount = 0;
    private float m_DisableTimer;

    private void OnEnable()
    {
        m_ColCount = 0;
    }

    public bool State()
    {
        if (m_DisableTimer > 0)
            return false;
        return m_ColCount > 0;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(!other.isTrigger)
            m_ColCount++;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(!other.isTrigger)
            m_ColCount--;
    }

    void Update()
    {
        // The timer keeps falling below zero, which State reads as enabled.
        m_DisableTimer -= Time.deltaTime;
    }

    public void Disable(float duration)
    {
        m_DisableTimer = duration;
    }
}
