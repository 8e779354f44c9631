using UnityEngine;

/// <summary>
/// Serializable so it shows as a nested field in the Inspector; it holds data only.
/// </summary>
[System.Serializable]
public class PerfectOverride {

    //  All resolution conditions below refer to pixels. It doesn't mean that resolution of game will be LargerImageSize - they are just conditions for
    //  automatic conversion on higher (or lower) resolution
    //
    //------------------------------------------------------------------

    // Orthographic Camera size, value in pixels.
    public int referenceOrthographicSize;

    // Count pixels per units of curent textures, in your example is one unit is 1 pixel so pixels per unit = 1.
    public float referencePixelsPerUnit;
}
