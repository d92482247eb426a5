/*
 * Substring test with a chosen comparison that returns false, rather than throwing, when either
 * string is null.
 */
using System;

public static class StringExtensions
{
    public static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        return source != null && toCheck != null && source.IndexOf(toCheck, comp) >= 0;
    }
}
