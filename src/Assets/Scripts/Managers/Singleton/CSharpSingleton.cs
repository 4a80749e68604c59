/// <summary>
/// Lazily creates one shared T on first Instance access; Reset drops it, so the next access builds
/// a new one.
/// </summary>
public class CSharpSingleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    public static void Reset()
    {
        _instance = null;
    }
}
