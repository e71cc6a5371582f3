/*
 * Scene markers for a battle map: bounds and the two fighters' spawn points.
 */
using UnityEngine;

public class MapInfo : MonoBehaviour
{
    public float left;
    public float right;
    public float sky;
    public float ground;

    public Transform p2SpawmPoint;
    public Transform p1SpawmPoint;
}
