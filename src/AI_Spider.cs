using UnityEngine;

/// <summary>
/// Spider: chases inside DetectArea and, inside AttackArea every 2 s, picks Attack1 (SpiderAttack)
/// or Attack2 (SpiderAttack2, Poison gauge) at random.
/// </summary>
public class AI_Spider : ChaseAttackAI, IEnemy
{
    protected override float Cooldown => 2f;

    protected override string AttackTrigger()
    {
        int rd = Random.Range(1, 3); // 1 또는 2
        Debug.Log("거미 공격 : " + rd);
        return "Attack" + rd;
    }
}
