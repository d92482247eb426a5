using UnityEngine;

public static class DeviceUtil
{
    private const float TabletMinDiagonalInches = 6.5f;

    /// <summary>
    /// True when the screen's physical diagonal is at least 6.5 inches; false when the dpi is
    /// unknown (0).
    /// </summary>
    public static bool IsTablet()
    {
        float dpi = Screen.dpi;
        if (dpi <= 0f)
        {
            return false;
        }
        float width = Screen.width / dpi;
        float height = Screen.height / dpi;
        return Mathf.Sqrt(width * width + height * height) >= TabletMinDiagonalInches;
    }
}
