/// <summary>
/// Plain singleton, created on first access. Derived types reach it as well, e.g. MatchStatSender.get.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T get
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
