using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that holds leak counter's data
/// </summary>
public class LeakCounter
{
    /// <summary>
    /// Total count of all objects
    /// </summary>
    public int allCounters;

    /// <summary>
    /// storage for objects
    /// </summary>
    public Dictionary<string, int> objectInstances = new Dictionary<string, int>();
    /// <summary>
    /// Objects sorted by name
    /// </summary>
    public List<KeyValuePair<string, int>> sortedObjectInstances;
}
