/// <summary>
/// How an attack is defended: not defended, by shield, by turtle or by mini shield.
/// </summary>
public enum AttackDefendType
{
    NotDefend = 0,
    ShieldDefend = 1,
    TurtleDefend = 2,
    MiniShieldDefend = 3,
}
