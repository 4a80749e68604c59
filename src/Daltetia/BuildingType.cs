namespace access.bigisland
{
    public class BuildingType
    {
        public const int Building_Invalid = 2;
    }
}
