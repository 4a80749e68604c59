/// <summary>
/// Building damage states as integers, from 0 for undamaged to 2 for destroyed.
/// </summary>
public class BuildingStatus
{
    public const int Undamaged = 0;
    public const int Damage = 1;
    public const int Destroy = 2;
}
