using UnityEngine;
/// <summary>
/// The base class of manual singleton mono. It provides a base code for cleaner code when singleton is of type MonoBehaviour.
/// </summary>
/// <typeparam name="T"></typeparam>
public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
    /// <summary>
    /// Property containing the singleton instance of the class.
    /// </summary>
    /// <value>Singleton instance of the class T</value>
    public static T I {get; private set;}

    /// Set the attached GameObject's name equal to the name of the class type
    void Reset()
    {
        gameObject.name = typeof (T).Name;
    }

    /// Manual invocation of this component's awake method is required. Because Unity
    /// do not provide a garantee on execution order of Awake event
    protected virtual void Awake()
    {
        if(I == null) I = this as T;
    }

    /// Manual invocation of this component's OnDestroy event handler is required.
    protected void OnDestroy()
    {
        if(I==this) I = null;
    }
}
