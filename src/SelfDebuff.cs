/*
 * Extension method that passes a debuff straight to the target's own BuffManager through
 * AddDebuff, and does nothing when the object has none.
 */
using UnityEngine;

public static class SelfDEBuff
{
    public static void SelfDebuff(this GameObject target, string name, float dpt, float interval, float dur, float atkDebuff = 0f, float defDebuff = 0f, float percent = 0f)
    {
        BuffManager bm = target.GetComponent<BuffManager>();
        if (bm == null) return;

        bm.AddDebuff(name, dpt, interval, dur, atkDebuff, defDebuff, percent);
        Debug.Log($"[SelfDebuff] 자기 자신에게 디버프 '{name}' 적용됨");
    }
}
