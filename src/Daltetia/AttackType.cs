namespace access.bigisland
{
    public class AttackType
    {
        public const int Revenge = 1;
    }
}
