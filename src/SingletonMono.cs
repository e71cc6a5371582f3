using UnityEngine;
/// <summary>
/// base singleton mono class
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    static T singleton;
    /// <summary>
    /// checks singleton is instantiated or not.
    /// </summary>
    /// <returns></returns>
    public static bool IsInstanceValid()
    {
        return singleton != null;
    }

    /// <summary>
    /// when attach to gameobject, rename to transparent reference
    /// </summary>
    private void Reset()
    {
        gameObject.name = typeof(T).Name;
    }

    /// <summary>
    /// returns the instance of the singleton
    /// </summary>
    public static T I
    {
        get
        {
            // Looks first at the cached field, then at the first active T in loaded scenes, and
            // otherwise creates a GameObject named "[@TypeName]". Nothing clears the field on
            // destroy. A destroyed instance compares equal to null, though, so the next access
            // looks it up again.
            if (singleton == null)
            {
                singleton = FindObjectOfType(typeof(T)) as T;//find in the scene, if don't have, create a new Game object
                if (singleton == null)
                {
                    var obj = new GameObject();
                    obj.name = "[@" + typeof(T).Name + "]";//root mark the node.

                    singleton = obj.AddComponent<T>();//create new game object with T mono component
                }
            }

            return singleton;
        }
    }
}
