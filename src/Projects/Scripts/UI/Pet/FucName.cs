/// <summary>
/// Names a single function kind, pet.
/// </summary>
public enum FucName
{
    pet
}
