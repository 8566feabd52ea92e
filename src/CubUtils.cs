using UnityEngine;

/// <summary>
/// Cub placement helpers: a cub grows from 60% to full size as its progress goes from 0 to 1.
/// </summary>
public static class CubUtils
{
    private const float MinScale = 0.6f;

    public static float ShiftPosition;

    public static float GetCubScaleByProgress(float progress)
    {
        return Mathf.Lerp(MinScale, 1f, Mathf.Clamp01(progress));
    }
}
