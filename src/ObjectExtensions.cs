/// <summary>
/// HasValue is a plain static method with no this parameter, so it is called as
/// ObjectExtensions.HasValue(x).
/// </summary>
public static class ObjectExtensions
{
    public static bool HasValue(object obj)
    {
        return obj != null;
    }
}
