/// <summary>
/// Adds nothing to CSharpSingleton; T gets the same lazily created shared instance.
/// </summary>
public class SingleObjectSystem<T> : CSharpSingleton<T> where T : class, new()
{
}
