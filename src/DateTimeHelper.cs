using System;

/// <summary>
/// A class that handle DateTime expire utility function
/// </summary>
public class DateTimeHelper
{
    /// <summary>
    /// Whole seconds left until 23:59:59.999 local time today. At 23:00:00 this gives 3599, since
    /// the fraction is truncated.
    /// </summary>
    public static int TimeEndOfDay()
    {
        DateTime now = DateTime.Now;
        DateTime eod = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999); //that is MM/dd/yyyy hh:mm:ss.fff format
        return (int)(eod - now).TotalSeconds;
    }
}
