/*
 * Nests in AttackCityFarmGrid an enum with values 0 and 1.
 */
namespace Def
{
    public class AttackCityFarmGrid
    {
        public enum FarmGridStateType
        {
            CanNotArriave = 0,
            CanArriave = 1,
        }
    }
}
