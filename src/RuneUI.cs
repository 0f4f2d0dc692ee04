/*
 * Shows the player's rune total in 10,000-based units and animates changes over 0.8 seconds. On
 * the title screen the display stays hidden and nothing is linked. Otherwise Start takes the
 * player's StatData. Update polls its rune string against lastRuneValue and starts an animation
 * when they differ. AddRune changes the value itself and restarts the animation at once.
 */
using System.Collections;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RuneUI : MonoBehaviour
{
    public TextMeshProUGUI runeText;
    public StatData statData;

    public GameObject targetObject;

    private string lastRuneValue = "0";
    private Coroutine runeCoroutine;

    void Start()
    {
        targetObject.SetActive(false);
        if (SceneManager.GetSceneByName("title-screen").isLoaded)
            return;

        targetObject.SetActive(true);
        var player = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>();

        if (player != null)
        {
            statData = player.statData;
            Debug.Log("[RuneUI] statData 연결 완료");
        }
        else
        {
            Debug.LogWarning("[RuneUI] HeroKnight를 찾을 수 없습니다!");
        }

        if (statData != null && runeText != null)
        {
            lastRuneValue = statData.rune;
            runeText.text = FormatBigInteger(BigInteger.Parse(lastRuneValue));
        }
    }

    void Update()
    {
        if (statData == null || runeText == null)
            return;

        string currentRune = statData.rune;

        // While an animation runs, changes are not picked up. The first frame after it ends
        // compares again and animates any difference.
        if (currentRune != lastRuneValue && runeCoroutine == null)
        {
            BigInteger from = BigInteger.Parse(lastRuneValue);
            BigInteger to = BigInteger.Parse(currentRune);

            runeCoroutine = StartCoroutine(AnimateRuneIncrease(from, to));
            // Updated at once so later frames compare against the new target, not the old start.
            lastRuneValue = currentRune; // 이후 다시 감지되도록
        }
    }


    public void AddRune(BigInteger amount)
    {
        if (statData == null)
            return;

        BigInteger prev = BigInteger.Parse(statData.rune);
        BigInteger next = prev + amount;
        statData.rune = next.ToString();

        // Stops the running animation so two coroutines never write the text.
        if (runeCoroutine != null)
            StopCoroutine(runeCoroutine);

        runeCoroutine = StartCoroutine(AnimateRuneIncrease(prev, next));
        // Keeps Update from starting a second animation for this same change.
        lastRuneValue = next.ToString();
    }
    private IEnumerator AnimateRuneIncrease(BigInteger from, BigInteger to)
    {
        float duration = 0.8f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float ratio = Mathf.Clamp01(elapsed / duration);
            // BigInteger cannot be multiplied by a float, so the difference goes through decimal,
            // and the cast back truncates. For example, from 100 to 1100 at ratio 0.5 gives 500,
            // which shows 600. A falling value works the same way with a negative difference.
            decimal lerped = (decimal)(to - from) * (decimal)ratio;
            BigInteger current = from + (BigInteger)lerped;

            runeText.text = FormatBigInteger(current);
            yield return null;
        }

        runeText.text = FormatBigInteger(to);
        // Clearing the handle lets Update start the next animation.
        runeCoroutine = null;
    }

    /// <summary>
    /// Splits the value into 10^12, 10^8 and 10^4 groups and leaves out empty ones. For example,
    /// 123456789 gives 1, 2345 and 6789, shown as "1억 2345만 6789". Zero shows as "0".
    /// </summary>
    private string FormatBigInteger(BigInteger value)
    {
        BigInteger oneMan = new BigInteger(10000);             // 1만
        BigInteger oneEok = oneMan * oneMan;                   // 1억 = 1만 * 1만
        BigInteger oneJo = oneEok * oneMan;                    // 1조 = 1억 * 1만

        BigInteger jo = value / oneJo;
        BigInteger eok = (value % oneJo) / oneEok;
        BigInteger man = (value % oneEok) / oneMan;
        BigInteger rest = value % oneMan;

        string result = "";
        if (jo > 0) result += $"{jo}조 ";
        if (eok > 0) result += $"{eok}억 ";
        if (man > 0) result += $"{man}만 ";
        if (rest > 0 || result == "") result += $"{rest}";

        return result.Trim();
    }

}
