/*
 * Float helpers for range checks and for rounding to a step.
 */
using UnityEngine;

public static class MathUtils
{
    public static bool IsNumberInRange(float number, float lower, float upper, bool inclusive = false)
    {
        // Bounds are excluded unless inclusive is true; if lower is above upper, no number is in
        // range.
        return inclusive ? lower <= number && number <= upper : lower < number && number < upper;
    }

    public static bool IsNumberInRange(float number, Vector2 rangeValues, bool inclusive = false)
    {
        return IsNumberInRange(number, rangeValues.x, rangeValues.y, inclusive);
    }

    /// <summary>
    /// Rounds to the nearest multiple of round: 0.37 with step 0.1 gives Round(3.7) = 4, times 0.1
    /// = 0.4.
    /// </summary>
    public static float Round(float value, float round = 0.1f)
    {
        return Mathf.Round(value / round) * round;
    }
}
