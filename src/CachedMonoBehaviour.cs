using UnityEngine;

/// <summary>
/// Cached the transform attribute of the attached GameObject.
/// 
/// Derive from this class if you frequently use attached GameObject's Transform component.
/// The 'transform' attribute of the Transform class is not cached, therefore everytime you 
/// invoke object.transform, it will do a comparision of the object's name with property/
/// attribute name from CLR and returns true if they are equal. This class cached the value of 
/// this property into a private member for faster operation.
/// </summary>
public class CachedMonoBehaviour : MonoBehaviour
{
    private Transform _cachedTransform;

    /// <summary>
    /// Fetched on first read and then reused. Unity's overloaded null check makes it fetch again if
    /// the cached component has been destroyed.
    /// </summary>
    public Transform transform_
    {
        get
        {
            if(_cachedTransform == null)
            {
                _cachedTransform = GetComponent<Transform>();
            }
            return _cachedTransform;
        }
    }

}
