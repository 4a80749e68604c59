namespace access.bigisland
{
    public class PetType
    {
        public const int ELECTriC = 2;
        public const int SEASHIELD = 3;
        public const int REPAIR = 5;
        public const int SHARK = 6;
    }
}
