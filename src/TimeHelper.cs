/*
 * Turns a DateTime into whole seconds since 1970-01-01, read on the same clock as the argument (no
 * timezone conversion), so differences of two results are elapsed seconds.
 */
using System;

public class TimeHelper
{
    public static long ConvertDateTimeInt(DateTime time)
    {
        return (long)(time - new DateTime(1970, 1, 1)).TotalSeconds;
    }
}
