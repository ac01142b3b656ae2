/// <summary>
/// The enemy a stage counts when none is configured: a plain Enemy.
/// </summary>
public class StandartEnemy : Enemy
{
}
