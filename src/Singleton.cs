/// <summary>
/// One instance of a plain class, made the first time it is asked for.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance = null;

    public static T instance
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
}
