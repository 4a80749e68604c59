public enum SubscriptionType
{
    None = 0,
    EnergyFull = 1,
    BeAttacked = 2,
    BeStolen = 3,
}
