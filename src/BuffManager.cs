/*
 * Tracks timed stat buffs and debuffs for one StatData, and turns filled debuff gauges into
 * debuffs. Initialize must run first; until then Update does nothing. Each frame, Update decays
 * idle gauges and fires the debuff of any full gauge; Kill is the exception and deals instant
 * damage instead. Update then counts down every entry, ticks the debuffs and removes expired
 * entries, clearing the gauge flag and icon for each. Recalc sums every live entry into
 * statData.buffAttack and buffDefense.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    private StatData statData;
    /// <summary>
    /// Flat and Percent entries stack freely, while AddDebuff keeps only one entry per debuff name.
    /// </summary>
    private List<BuffBase> activeBuffs = new List<BuffBase>();
    /// <summary>
    /// Keyed by the six names set in Initialize. AddDebuffGauge and GetGauge ignore any other name.
    /// </summary>
    private Dictionary<string, DebuffGauge> debuffGauges = new Dictionary<string, DebuffGauge>();

    /// <summary>
    /// Calling this again replaces every gauge with a new, empty one.
    /// </summary>
    public void Initialize(StatData stat)
    {
        statData = stat;

        // heal is a DoT gauge, but its debuff uses negative damage, which DotDebuff turns into
        // healing.
        debuffGauges["heal"] = new DebuffGauge { type = DebuffType.DoT};
        debuffGauges["miniPoison"] = new DebuffGauge { type = DebuffType.DoT };
        debuffGauges["Poison"] = new DebuffGauge { type = DebuffType.DoT };
        debuffGauges["Burn"] = new DebuffGauge { type = DebuffType.DoT };
        debuffGauges["Kill"] = new DebuffGauge { type = DebuffType.Burst };
        debuffGauges["Bleed"] = new DebuffGauge { type = DebuffType.DoT };
    }

    /// <summary>
    /// The attack and defence values are added unchanged for dur seconds, and Recalc applies them
    /// at once.
    /// </summary>
    public void AddFlat(float atk, float def, float dur)
    {
        activeBuffs.Add(new FlatBuff(atk, def, dur));
        Recalc();
    }

    /// <summary>
    /// Adds a share of the base stats. For example, atkPct 0.2 on attackPower 50 gives +10 attack.
    /// </summary>
    public void AddPercent(float atkPct, float defPct, float dur)
    {
        activeBuffs.Add(new PercentBuff(atkPct, defPct, dur));
        Recalc();
    }
    /// <summary>
    /// Reapplying a name replaces the old entry instead of stacking. A Poison with 4 s left becomes
    /// a fresh 15 s Poison, and its tick count restarts from zero.
    /// </summary>
    public void AddDebuff(string name, float dpt, float interval, float dur, float atkDebuff = 0f, float defDebuff = 0f, float percent = 0f)
    {
        // A reapplied debuff keeps the icon it already shows, as it keeps a single timed entry.
        if (!activeBuffs.Exists(b => b.Name == name))
            BuffIcon.Instance.DisplayIcon(name, interval);

        activeBuffs.RemoveAll(b => b.Name == name);
        activeBuffs.Add(new DotDebuff(name, dpt, interval, dur, atkDebuff, defDebuff, percent));
        Debug.LogWarning($"[BuffManager] ▶▶ 디버프 '{name}' 발동됨 ◀◀");
        Recalc();
    }
    public void AddDebuffGauge(string name, float amount)
    {
        // An unknown name is dropped without any message.
        if (!debuffGauges.ContainsKey(name)) return;
        debuffGauges[name].Add(amount);
    }


    public float GetGauge(string name)
    {
        // Returns -1 for an unknown name, so callers can tell it apart from an empty gauge at 0.
        if (!debuffGauges.ContainsKey(name)) return -1;
        return debuffGauges[name].gauge;
    }
    void Update()
    {
        if (statData == null) return;
        float dt = Time.deltaTime;
        float now = Time.time;

        bool dirty = false;

        // Gauges are handled before the timer loop. A debuff fired here is already in activeBuffs,
        // so it takes its first dt and Tick in this same frame.
        foreach (var pair in debuffGauges)
        {
            pair.Value.Update(now);
            if (pair.Value.IsFull())
            {
                switch (pair.Key)
                {
                    case "heal":
                        AddDebuff("heal", -50f, 1f, 15f, 0f, 0f, 0f);
                        Debug.LogWarning("[BuffManager] ▶▶ 회복 발동됨 ◀◀");
                        // isActive stops the gauge from decaying until the debuff's timer ends.
                        // Reset then empties the gauge.
                        pair.Value.isActive = true;
                        pair.Value.Reset();
                        break;
                    case "miniPoison":
                        // 5 damage every 2 s for 20 s, which is about 10 hits.
                        AddDebuff("miniPoison", 5, 2f, 20f, 0f, 0f, 0f);
                        Debug.LogWarning("[BuffManager] ▶▶ 디버프 'Poison' 발동됨 ◀◀");
                        pair.Value.isActive = true;
                        pair.Value.Reset();
                        break;
                    case "Poison":
                        // 14 damage every second for 15 s.
                        AddDebuff("Poison", 14, 1f, 15f, 0f, 0f, 0f);
                        Debug.LogWarning("[BuffManager] ▶▶ 디버프 'Poison' 발동됨 ◀◀");
                        pair.Value.isActive = true;
                        pair.Value.Reset();
                        break;
                    case "Burn":
                        // The two 0.5 arguments also cut attack and defence by half while Burn
                        // lasts.
                        AddDebuff("Burn", 5, 1f, 15f, 0.5f, 0.5f, 0f);
                        Debug.LogWarning("[BuffManager] ▶▶ 디버프 'Burn' 발동됨 ◀◀");
                        pair.Value.isActive = true;
                        pair.Value.Reset();

                        break;
                    case "Kill":
                        // Deals the full maxHealth at once. This case leaves isActive unset, so
                        // the Burst gauge keeps accepting Add and can fill again.
                        float instantDamage = statData.maxHealth * 1f;
                        HeroKnight hero = statData.heroKnight;
                        Player3hp pp = hero?.GetComponent<Player3hp>();
                        if (pp != null)
                        {
                            pp.ApplyDamage(Mathf.RoundToInt(instantDamage));

                        }
                        else
                        {
                            statData.ModifyHp(-instantDamage);

                        }
                        Debug.LogWarning($"[BuffManager] ▶▶ 즉사  발동됨 ◀◀ 피해량: {instantDamage}");
                        pair.Value.Reset();
                        break;
                    case "Bleed":
                        // Damage 0 makes each hit 0.0005 of maxHealth. Tick lands at most one hit
                        // per frame, so at 60 fps over 5 s with maxHealth 1000 that is about 300
                        // hits of 0.5, or 150 damage.
                        AddDebuff("Bleed", 0, 0.01f, 5f, 0f, 0f, 0.0005f);
                        Debug.LogWarning("[BuffManager] ▶▶ 디버프 'Bleed' 발동됨 ◀◀");
                        pair.Value.isActive = true;
                        pair.Value.Reset();
                        break;
                }
            }
        }

        // Walks backwards so that RemoveAt(i) cannot shift entries that have not been visited yet.
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            activeBuffs[i].timer -= dt;

            // Here only DotDebuff implements IDebuff. Flat and Percent entries just count down.
            if (activeBuffs[i] is IDebuff debuff)
                debuff.Tick(statData);

            if (activeBuffs[i].timer <= 0f)
            {
                string buffName = activeBuffs[i].Name;

                // Flat and Percent are not gauge names, so those entries expire without touching
                // any gauge or icon.
                if (debuffGauges.ContainsKey(buffName))
                {
                    debuffGauges[buffName].isActive = false;
                    Debug.LogWarning($"[BuffManager] 디버프 '{buffName}' 종료됨");
                    BuffIcon.Instance.RemoveIcon(buffName);
                }

                activeBuffs.RemoveAt(i);
                dirty = true;
            }
        }

        if (dirty) Recalc();
    }
    /// <summary>
    /// Rebuilds both totals from zero on every call. Percent and debuff entries are computed from
    /// the current attackPower and defense.
    /// </summary>
    void Recalc()
    {
        float totalAtk = 0f;
        float totalDef = 0f;

        foreach (var buff in activeBuffs)
        {
            totalAtk += buff.GetAttackModifier(statData.attackPower);
            totalDef += buff.GetDefenseModifier(statData.defense);
        }

        statData.buffAttack = totalAtk;
        statData.buffDefense = totalDef;
        Debug.Log("공격력 버프: " + totalAtk);
    }
    /// <summary>
    /// Update counts timer down from duration. Name drives replacement in AddDebuff and the gauge
    /// lookup on expiry.
    /// </summary>
    abstract class BuffBase
    {
        public float duration;
        public float timer;
        public string Name;

        public BuffBase(float dur, string name)
        {
            duration = dur;
            timer = dur;
            Name = name;
        }

        public abstract float GetAttackModifier(float baseAttack);
        public abstract float GetDefenseModifier(float baseDefense);
    }
    class FlatBuff : BuffBase
    {
        public float attack;
        public float defense;

        /// <summary>
        /// Every flat buff shares the name Flat, which is not a gauge name.
        /// </summary>
        public FlatBuff(float atk, float def, float dur) : base(dur, "Flat")
        {
            attack = atk;
            defense = def;
        }

        public override float GetAttackModifier(float baseAttack) => attack;
        public override float GetDefenseModifier(float baseDefense) => defense;
    }
    class PercentBuff : BuffBase
    {
        public float attackPercent;
        public float defensePercent;

        public PercentBuff(float atkPct, float defPct, float dur) : base(dur, "Percent")
        {
            attackPercent = atkPct;
            defensePercent = defPct;
        }

        public override float GetAttackModifier(float baseAttack) => baseAttack * attackPercent;
        public override float GetDefenseModifier(float baseDefense) => baseDefense * defensePercent;
    }
    class DotDebuff : BuffBase, IDebuff
    {
        // 피해가 0일 경우 % 피해
        private float percentDamage;

        // 한 번당 입는 피해량
        private float damage;

        // 피해를 입는 주기
        private float interval;

        // 누적된 시간
        private float tick;

        // 공격력 감소량 0 ~ 1
        private float atkDebuff;

        // 방어력 감소량 0 ~ 1
        private float defDebuff;

        // 출혈이 첫 데미지를 줬는지 체크함
        private bool hurtOnceTriggered;

        /// <summary>
        /// tick starts at 0, so the first hit lands one interval after the debuff is added.
        /// </summary>
        public DotDebuff(string name, float dpt, float interval, float duration, float atkMod, float defMod, float percent = 0f) : base(duration, name)
        {
            damage = dpt;
            this.interval = interval;
            this.atkDebuff = atkMod;
            this.defDebuff = defMod;
            percentDamage = percent;
        }
        //매 프레임 호출됨 
        public void Tick(StatData target)
        {
            tick += Time.deltaTime;

            // Subtracting interval keeps the leftover time. Each call lands at most one hit, so an
            // interval shorter than a frame still gives one hit per frame.
            if (tick >= interval)
            {
                tick -= interval;

                // 데미지가 음수이면 다시 양수로 출력
                float damageValue = damage != 0 ? Mathf.Abs(damage) : target.maxHealth * percentDamage;
                
                // Negative damage, as heal uses, fails this test and goes to the else branch,
                // which adds Abs(damage) to HP; heal's -50 restores 50 each second. Damage 0 with
                // percent 0 also lands there and adds 0.
                if (damage > 0 || percentDamage > 0) 
                {
                    var hero = target.heroKnight;
                    var pp = hero?.GetComponent<Player3hp>();

                    // A Player3hp on the target's hero takes the damage. Without one, HP is
                    // changed directly on StatData.
                    if (pp != null)
                    {
                        //출혈이 최대체력 % 피해이므로 피해 면역을 무시히고 먼저 한 번 맞춰줌
                        if (Name == "Bleed")
                        {
                            // The first Bleed tick plays the Hurt animation, and later ticks skip
                            // it as the other debuffs do.
                            if (!hurtOnceTriggered)
                            {
                                pp.ApplyDamage(damageValue, HurtAnim: false);
                                hurtOnceTriggered = true;
                            }
                            else
                            {
                                pp.ApplyDamage(damageValue, HurtAnim: true);
                            }
                        }
                        else
                        {
                            pp.ApplyDamage(damageValue, HurtAnim: true);
                        }
                    }
                    else
                    {
                        target.ModifyHp(-damageValue);
                    }

                    Debug.Log($"[DotDebuff] {Name} 틱 피해 {damageValue} 적용됨");
                }
                else
                {
                    target.ModifyHp(damageValue);
                    Debug.Log($"[DotDebuff] {Name} 틱 회복 {damageValue} 적용됨");
                }
            }
        }

        /// <summary>
        /// Turns the 0 to 1 fractions into negative modifiers. For example, atkDebuff 0.5 on
        /// attackPower 40 gives -20.
        /// </summary>
        public override float GetAttackModifier(float baseAttack) => -baseAttack * atkDebuff;
        public override float GetDefenseModifier(float baseDefense) => -baseDefense * defDebuff;
    }
    class DebuffGauge
    {
        public float gauge = 0f;
        public float maxGauge = 100f;

        public float decayRate = 5f;
        public float lastHitTime;
        public bool isActive;

        public DebuffType type;

        /// <summary>
        /// Caps the gauge at maxGauge and stamps lastHitTime, which restarts the wait before decay.
        /// For example, 80 + 30 gives 100.
        /// </summary>
        public void Add(float amount)
        {
            if (isActive && type == DebuffType.Burst) return; // 폭발형은 중첩 안됨

            gauge += amount;
            gauge = Mathf.Min(gauge, maxGauge);
            lastHitTime = Time.time;
        }

        public void Update(float now)
        {
            if (isActive || gauge <= 0) return;

            // Decay starts only after 10 s with no Add, then drains 5 per second. A gauge at 50
            // therefore empties 20 s after its last hit.
            if (now - lastHitTime > 10f)
            {
                gauge -= decayRate * Time.deltaTime;
                gauge = Mathf.Max(gauge, 0);
            }
        }

        public bool IsFull() => gauge >= maxGauge;
        public void Reset() => gauge = 0;
    }
}
