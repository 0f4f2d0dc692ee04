/// <summary>
/// Dark wolf: a fast chaser that bites (Attack trigger, WolfAttack hitbox) inside AttackArea every
/// 1.5 s.
/// </summary>
public class AI_DarkWolf : ChaseAttackAI, IEnemy
{
    protected override float Cooldown => 1.5f;
}
