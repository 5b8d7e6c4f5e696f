/*
 * Drops the vertical component so distances compare only horizontally.
 */
using UnityEngine;

public static class VectorUtility
{
    public static Vector3 Flatten(this Vector3 vec)
    {
        return new Vector3(vec.x, 0f, vec.z);
    }
}
