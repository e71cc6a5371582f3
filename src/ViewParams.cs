/*
 * Base parameter type passed to View.Setup; it has no members.
 */
using UnityEngine;

public class ViewParams
{
    
}
