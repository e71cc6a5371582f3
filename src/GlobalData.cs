using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject for global cross-scene data, using a key-value cache system to manage the elements. 
/// </summary>
/// Examples:
/// 1. You have a "!EventSystem" in Bootstrap, it will eat up all your click/touch event during game.(Error!)
/// 2. You can create a "!EventSystem" separate Globaldata apart from bootstrap, and when different cache found, it will just destroy the current !EventSystem, and using the !EventSystem from last scene.
public class GlobalData : MonoBehaviour
{
    public static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();//cache system for global data, key is the name of the components in GlobalData, value is the GameObject visible in editor.

    /// <summary>
    /// The key is the GameObject's name, and the static cache outlives scene loads. When a name
    /// repeats, an incoming "!EventSystem" destroys itself and the earlier one stays. Any other
    /// name destroys the earlier object, and the newcomer takes its place.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);//Don't destroy the node while scene switching

        if (cache.ContainsKey(name))//find key in cache, name of the GameObject == key
        {
            if (name.Equals("!EventSystem"))//custom for the protection of eventsystem
            {
                DestroyImmediate(gameObject);//destroy specific node with immediate mode
            }
            else
            {
                DestroyImmediate(cache[name]);//destroy specific node with immediate mode
                cache[name] = gameObject;
            }
        }
        else
        {
            cache[name] = gameObject;//key == gameObject.name
        }
    }
}
