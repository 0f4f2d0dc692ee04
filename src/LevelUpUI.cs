/*
 * Lets the player preview and buy several levels at once. SetStatData must run first, because
 * every other method reads statData and the simulated level it seeds. The plus and minus buttons
 * move the simulated level, never below the real one, and each change redraws current and
 * projected stats and the rune cost. Confirm deducts the cost from the rune string, applies
 * LevelUp until the real level catches up, then closes.
 */
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpUI : MonoBehaviour
{
    public StatData statData;

    [Header("레벨 및 룬 표시")]
    public TextMeshProUGUI currentLevelText;
    public TextMeshProUGUI targetLevelText;
    public TextMeshProUGUI ownedRuneText;
    public TextMeshProUGUI requiredRuneText;

    [Header("스탯 텍스트")]
    public TextMeshProUGUI currentHpText;
    [Header("스탯 텍스트")]
    public TextMeshProUGUI projectedHpText;
    public TextMeshProUGUI currentMpText;
    public TextMeshProUGUI projectedMpText;
    public TextMeshProUGUI currentAtkText;
    public TextMeshProUGUI projectedAtkText;
    public TextMeshProUGUI currentDefText;
    public TextMeshProUGUI projectedDefText;

    /// <summary>
    /// The level being previewed. It stays at or above statData.level because DecreaseLevel stops
    /// there and IncreaseLevel only raises it.
    /// </summary>
    private int simulatedLevel;

    

    public void SetStatData(StatData data)
    {
        statData = data;
        simulatedLevel = statData.level;
        RefreshUI();
    }

    public void IncreaseLevel()
    {
        simulatedLevel++;
        Debug.Log($"[LevelUpUI] + 버튼 클릭됨 → 레벨 시뮬레이션: {simulatedLevel}");
        RefreshUI();
    }

    public void DecreaseLevel()
    {
        if (simulatedLevel > statData.level)
        {
            simulatedLevel--;
            Debug.Log($"[LevelUpUI] - 버튼 클릭됨 → 레벨 시뮬레이션: {simulatedLevel}");
            RefreshUI();
        }
    }

    private void RefreshUI()
    {
        // Number of previewed levels. Projections add fixed gains per level, so 3 levels over 100
        // max HP shows → 160.
        int gain = simulatedLevel - statData.level;

        currentLevelText.text = statData.level.ToString();
        targetLevelText.text = simulatedLevel.ToString();
        // Owned runes are stored as a decimal string and parsed on every refresh; a non-numeric
        // string makes Parse throw.
        ownedRuneText.text = FormatBigInteger(System.Numerics.BigInteger.Parse(statData.rune));
        requiredRuneText.text = FormatBigInteger(CalcRequiredRune());

        currentHpText.text = statData.maxHealth.ToString("F0");
        projectedHpText.text = $"→ {statData.maxHealth + gain * 20:F0}";

        currentMpText.text = statData.maxMp.ToString("F0");
        projectedMpText.text = $"→ {statData.maxMp + gain * 10:F0}";

        currentAtkText.text = statData.attackPower.ToString("F0");
        projectedAtkText.text = $"→ {statData.attackPower + gain * 2:F0}";

        currentDefText.text = statData.defense.ToString("F1");
        projectedDefText.text = $"→ {statData.defense + gain * 0.5f:F1}";
    }

    private System.Numerics.BigInteger CalcRequiredRune()
    {
        if (simulatedLevel <= statData.level)
            return System.Numerics.BigInteger.Zero;

        var baseRune = new System.Numerics.BigInteger(5);
        var current = System.Numerics.BigInteger.Zero;
        var target = System.Numerics.BigInteger.Zero;
        var growthFactor = System.Numerics.BigInteger.Zero;

        // Both sums use the same per-level cost: fast growth below 80, then slow growth from a
        // value seeded at level 74; Max keeps the result from going negative.
        for (int lv = 1; lv < statData.level; lv++)
        {
            if (lv < 80)
            {
                // Integer division truncates each step: from 5, level 1 gives 6, level 2 gives 7
                // and level 3 gives 8.
                baseRune = (lv % 10 == 0)
                    ? baseRune * 15 / 10
                    : baseRune * 12 / 10;

                if (lv == 74)
                {
                    growthFactor = baseRune * 15 / 10;
                }
            }
            else
            {
                // From level 80 on, each step adds a truncated thousandth of growthFactor, about
                // 0.1% per level.
                var inc = growthFactor / 1000;
                growthFactor += inc;
                baseRune = growthFactor;
            }

            current += baseRune;
        }

        // The second pass restarts from 5 and repeats the sequence up to the target level. Target
        // minus current is the summed cost of levels statData.level through simulatedLevel - 1.
        // growthFactor is not reset, but level 74 reassigns it before it is read.
        baseRune = new System.Numerics.BigInteger(5);
        for (int lv = 1; lv < simulatedLevel; lv++)
        {
            if (lv < 80)
            {
                baseRune = (lv % 10 == 0)
                    ? baseRune * 15 / 10
                    : baseRune * 12 / 10;

                if (lv == 74)
                {
                    growthFactor = baseRune * 15 / 10;
                }
            }
            else
            {
                var inc = growthFactor / 1000;
                growthFactor += inc;
                baseRune = growthFactor;
            }

            target += baseRune;
        }

        var result = target - current;
        return System.Numerics.BigInteger.Max(0, result);
    }

    public void ConfirmLevelUp()
    {
        var finalRune = CalcRequiredRune();
        var ownedRune = System.Numerics.BigInteger.Parse(statData.rune);
        
        // With too few runes nothing is changed, but the panel still closes below.
        if (ownedRune >= finalRune)
        {
            ownedRune -= finalRune;
            statData.rune = ownedRune.ToString();

            // The loop ends only once LevelUp has raised statData.level to simulatedLevel.
            while (statData.level < simulatedLevel)
            {
                statData.LevelUp();
            }

            
            // 실제 체력 반영
            var total = statData.TotalMaxHp;
            statData.health = total; // 회복된 상태
            // The stat data is refilled even when no tagged player is found; only the HpUpdate
            // call is skipped.
            var player = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>();
            if (player != null)
                player.HpUpdate(statData.health, total);

            Debug.Log($"[LevelUpUI] 레벨업 확정: Lv {statData.level}");
        }
        else
        {
            Debug.LogWarning("[LevelUpUI] 룬이 부족하여 레벨업 불가");
        }

        gameObject.SetActive(false); // UI 닫기
    }


    public void Cancel()
    {
        Debug.Log("[LevelUpUI] 레벨업 취소");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Splits a value into groups of 10^12, 10^8 and 10^4 and skips empty groups. For example,
    /// 123456789 becomes "1억 2345만 6789", and zero yields "0".
    /// </summary>
    private string FormatBigInteger(System.Numerics.BigInteger value)
    {
        var ZERO = new System.Numerics.BigInteger(0);
        var TEN_THOUSAND = new System.Numerics.BigInteger(10000); // 만

        var baseUnit = TEN_THOUSAND * TEN_THOUSAND;

        var jo = value / (baseUnit * TEN_THOUSAND);
        var eok = value % (baseUnit * TEN_THOUSAND) / baseUnit;
        var man = value % baseUnit / TEN_THOUSAND;
        var rest = value % TEN_THOUSAND;

        string result = "";

        if (jo > ZERO)
            result += $"{jo}조 ";
        if (eok > ZERO)
            result += $"{eok}억 ";
        if (man > ZERO)
            result += $"{man}만 ";
        if (rest > ZERO || result == "")
            result += $"{rest}";

        return result.Trim();
    }
}
