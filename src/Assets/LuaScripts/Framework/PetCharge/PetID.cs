/// <summary>
/// Integer identifiers for seven pet kinds, held as constants.
/// </summary>
public class PetID
{
    public const int goldFish = 1;
    public const int electricEel = 2;
    public const int turtle = 3;
    public const int octopus = 4;
    public const int starFish = 5;
    public const int shark = 6;
    public const int manta = 7;
}
