/*
 * Returns the offset from baseObject to relatedObject. Dotting with unit axes just extracts x and
 * y, so (1,1) to (4,3) gives (3,2).
 */
using UnityEngine;

public static class Utilities
{
    public static Vector2 GetRelativePosition(Vector2 baseObject, Vector2 relatedObject) {
        Vector2 dif = relatedObject - baseObject;
        Vector2 result = Vector2.zero;

        result.x = Vector2.Dot(Vector2.right.normalized, dif);
        result.y = Vector2.Dot(Vector2.up.normalized, dif);

        return result;
    }
}
