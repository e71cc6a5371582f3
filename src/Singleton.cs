/// <summary>
/// Base singleton class. 
/// 
/// Using the CLR class to support singleton pattern.
/// </summary>
/// <typeparam name="T"></typeparam>
public class Singleton<T> where T : class, new()
{
    /// <summary>
    /// Created once by the static initializer and never replaced.
    /// </summary>
    static readonly T singleton = new T();

    /// <summary>
    /// returns the singleton instance.
    /// </summary>
    public static T I { get { return singleton; } }
}
