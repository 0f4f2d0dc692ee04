/*
 * Shows debuff icons in nine fixed UI slots and clears them again by debuff name. Start finds the
 * slots and makes each one transparent and empty. DisplayIcon fills the first empty slot and
 * records the debuff name at the same index in DebuffList. RemoveIcon looks that name up and
 * empties its slot. BuffManager reaches this class through the static Instance to call both
 * methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuffIcon : MonoBehaviour
{
    private HeroKnight heroKnightScript;
    /// <summary>
    /// Index i here pairs with index i in DebuffList, so a slot's picture and its recorded name
    /// always move together.
    /// </summary>
    private Image[] icons = new Image[9];

    /// <summary>
    /// Holds the debuff name shown in each slot, or null for a free slot. RemoveIcon searches this
    /// array, not the sprites.
    /// </summary>
    private string[] DebuffList = new string[9];

    public Texture2D miniPoison;
    public Texture2D Poison;

    public Texture2D Burn;
    public Texture2D Bleed;

    /// <summary>
    /// Awake assigns it on every instance, so callers reach whichever instance woke last.
    /// </summary>
    public static BuffIcon Instance;

    private void Awake()
    {
        Instance = this;

    }

    private void Update()
    {
        
    }

    void Start()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            // Slot i maps to the object named icon(i+1), so i = 0 finds icon1 and i = 8 finds
            // icon9. GameObject.Find only returns active objects.
            icons[i] = GameObject.Find(string.Format("icon{0}", i + 1)).GetComponent<Image>();
            // A null sprite with alpha 0 marks a free slot, and DisplayIcon searches for exactly
            // that.
            icons[i].sprite = null;
            icons[i].color = new Color(1f, 1f, 1f, 0f);
        }
    }

    /// <summary>
    /// Waits delay seconds of scaled time, then clears the first slot recorded under name.
    /// </summary>
    IEnumerator DelayedCall(float delay, string name)
    {
        Debug.Log($"[Coroutine 시작] {name}, 딜레이: {delay}, 시간: {Time.time}");
        yield return new WaitForSeconds(delay);
        Debug.Log($"[RemoveIcon 실행] {name}, 시간: {Time.time}");
        RemoveIcon(name);
    }

    public void DisplayIcon(string name, float Interval)
    {
        int Where = -1;

        // This picks the first slot with no sprite; when all nine are full, no icon is shown.
        for (int i = 0; i < icons.Length; i++)
        {
            if (icons[i].sprite == null)
            {
                Where = i;
                break;
            }
        }   
        if (Where == -1) return;
        // Only these four names set a sprite. Any other name, such as heal, leaves the chosen slot
        // with a null sprite, so that slot is still free on the next call.
        if (name == "miniPoison")
        {
            // Builds a new Sprite from the whole texture with a centred pivot each time an icon is
            // shown.
            icons[Where].sprite = Sprite.Create(miniPoison, new Rect(0, 0, miniPoison.width, miniPoison.height), new Vector2(0.5f, 0.5f));
            icons[Where].color = new Color(1f, 1f, 1f, 1f);
            DebuffList[Where] = "miniPoison";
        }
        else if (name == "Poison")
        {
            icons[Where].sprite = Sprite.Create(Poison, new Rect(0, 0, Poison.width, Poison.height), new Vector2(0.5f, 0.5f));
            icons[Where].color = new Color(1f, 1f, 1f, 1f);
            DebuffList[Where] = "Poison";
        }
        else if (name == "Burn")
        {
            icons[Where].sprite = Sprite.Create(Burn, new Rect(0, 0, Burn.width, Burn.height), new Vector2(0.5f, 0.5f));
            icons[Where].color = new Color(1f, 1f, 1f, 1f);
            DebuffList[Where] = "Burn";
        }
        else if (name == "Bleed")
        {
            icons[Where].sprite = Sprite.Create(Bleed, new Rect(0, 0, Bleed.width, Bleed.height), new Vector2(0.5f, 0.5f));
            icons[Where].color = new Color(1f, 1f, 1f, 1f);
            DebuffList[Where] = "Bleed";
        }
    }

    /// <summary>
    /// Clears only the first matching slot, so a name held in two slots needs two calls to be fully
    /// removed.
    /// </summary>
    public void RemoveIcon(string name)
    {
        try
        {
            int Where = -1;

            for (int i = 0; i < DebuffList.Length; i++)
            {
                if (string.Equals(DebuffList[i], name))
                {
                    Where = i;
                    break;
                }
            }  
            // Reached for a name that was never displayed. For example, BuffManager removes heal
            // when its timer ends, but heal never got an icon.
            if (Where == -1)
            {
                Debug.Log("오류가 왔어요 달달한 오류가 왔어요");
                return;
            }
            icons[Where].sprite = null;
            icons[Where].color = new Color(1f, 1f, 1f, 0f);
            DebuffList[Where] = null;

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);

        }



    }
}
