/*
 * A CachedMonoBehaviour with no members of its own.
 */
using UnityEngine;

public class ViewContainerObject : CachedMonoBehaviour
{

}
