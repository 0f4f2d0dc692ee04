/// <summary>
/// Lets the player's hitboxes reach a monster's stats and health; MonsterBase implements both.
/// </summary>
public interface IEnemy
{
    StatData GetStatData();
    Player3hp GetHpComponent();
}
