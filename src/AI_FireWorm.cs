/// <summary>
/// Fire worm: crawls toward the player inside DetectArea and breathes fire (Attack trigger,
/// firewormAttack hitbox, Burn gauge) inside AttackArea every 3 s.
/// </summary>
public class AI_FireWorm : ChaseAttackAI, IEnemy
{
    protected override float Cooldown => 3f;
}
