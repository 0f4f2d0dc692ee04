/// <summary>
/// NightBorne: chases inside DetectArea and swings (Attack trigger, NightBorneAttack hitbox) inside
/// AttackArea every 2 s.
/// </summary>
public class AI_NightBorne : ChaseAttackAI, IEnemy
{
    protected override float Cooldown => 2f;
}
