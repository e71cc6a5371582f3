/*
 * Holds a serialized list of records and finds them by the value of one field, named by
 * primaryKeyName and looked up through reflection on the first search. GetRecord scans the list in
 * order and returns the first match. GetRecords does a binary search, so the records must be
 * sorted ascending by that field; it then widens out from the hit to collect every neighbour with
 * an equal key. The resolved FieldInfo is cached in primaryKeyInfo, and GetRecords reads it only
 * after BinarySearch has filled it in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
/// <summary>
/// Actual configurations
/// </summary>
public class BNDataTable<TRecord> : ScriptableObject where TRecord:class
{
    /// <summary>
    /// Must name a public field of TRecord whose values implement IComparable and can be compared
    /// with the value passed to the lookups.
    /// </summary>
    [SerializeField]
    private string primaryKeyName;
    /// <summary>
    /// Not serialized, so it is resolved again lazily after each load.
    /// </summary>
    private FieldInfo primaryKeyInfo;

    [SerializeField]
    public List<TRecord> records = new List<TRecord>();

    //this reference is for looking up the value
    private int BinarySearch(int index, int length, object value)
    {
        // The checks mirror Array.BinarySearch and keep index..index+length-1 inside records.
        if (records == null)
            throw new ArgumentNullException("array");
        else if (index < 0)
            throw new ArgumentOutOfRangeException("index", "index is less than the lower bound of array.");
        else if (length < 0)
            throw new ArgumentOutOfRangeException("length", "Value has to be >= 0.");

        // re-ordered to avoid possible integer overflow
        else if (index > records.Count - length)
            throw new ArgumentException("index and length do not specify a valid range in array.");

        // GetField(string) finds public fields only.
        if (primaryKeyInfo == null)
            primaryKeyInfo = typeof(TRecord).GetField(primaryKeyName);

        int lo = index;
        int hi = index + length - 1;
        int cmp = 0;
        try
        {
            while (lo <= hi)
            {
                // Writes the midpoint as lo plus half the span rather than (lo+hi)/2, so large
                // bounds cannot overflow.
                int i = lo + ((hi - lo) >> 1);
                cmp = ((IComparable) primaryKeyInfo.GetValue(records[i])).CompareTo(value);

                if (cmp == 0)
                    return i;
                if (cmp > 0)
                    hi = i - 1;
                else
                    lo = i + 1;
            }
        }
        catch (Exception e)
        {
            // Wraps any failure during comparison, including a failed IComparable cast.
            throw new InvalidOperationException("Comparing threw an exception.", e);
        }

        // A miss returns the complement of the insertion point: keys [1,3,5] searching 4 ends with
        // lo=2, which returns ~2 = -3.
        return ~lo;
    }

    private int NormalSearch(int index, int length, object value)
    {
        if (records == null)
            throw new ArgumentNullException("array");
        else if (index < 0)
            throw new ArgumentOutOfRangeException("index", "index is less than the lower bound of array.");
        else if (length < 0)
            throw new ArgumentOutOfRangeException("length", "Value has to be >= 0.");

        // re-ordered to avoid possible integer overflow
        else if (index > records.Count - length)
            throw new ArgumentException("index and length do not specify a valid range in array.");

        if (primaryKeyInfo == null)
            primaryKeyInfo = typeof(TRecord).GetField(primaryKeyName);
       
        int cmp = 0;
        for (int i = index; i < length; i++)
        {
            cmp = ((IComparable)primaryKeyInfo.GetValue(records[i])).CompareTo(value);
            if (cmp == 0)
                return i;
        }

        return -1;
    }

    public TRecord GetRecord(object value)
    {
        // Any negative result means no match, including the -1 from the scan.
        int id = NormalSearch(0, records.Count, value);
        if (id < 0) return null;
        return records[id];
    }

    public List<TRecord> GetRecords(object value)
    {
        int id = BinarySearch(0, records.Count, value);
        if (id < 0) return null;

        List<TRecord> result = new List<TRecord>();
        // A hit may land anywhere inside a run of equal keys: with keys [2,2,2,2] the first probe
        // hits index 1, so index 0 is collected first, then index 1, then indexes 2 and 3.
        int index = id - 1;
        while(index >=0 && ((IComparable)primaryKeyInfo.GetValue(records[index])).CompareTo(value) == 0)
        {
            result.Add(records[index]);
            index--;
        }
        result.Add(records[id]);
        index = id + 1;
        while(index < records.Count && ((IComparable)primaryKeyInfo.GetValue(records[index])).CompareTo(value) == 0 )
        {
            result.Add(records[index]);
            index++;
        }
        return result;
    }
}
