/*
 * Extension setters that change one axis of a Transform's world position, local position or local
 * scale and keep the other two axes.
 */
using UnityEngine;

public static class TransformUtil
{
    //Position
    public static void SetPositionX(this Transform t, float x)
    {
        // Transform properties return Vector3 copies, so assigning to t.position.x would not
        // compile; each setter rebuilds the whole vector from the current values and writes it
        // back.
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    public static void SetPositionY(this Transform t, float y)
    {
        t.position = new Vector3(t.position.x, y, t.position.z);
    }

    public static void SetPositionZ(this Transform t, float z)
    {
        t.position = new Vector3(t.position.x, t.position.y, z);
    }

    //LocalPosition
    public static void SetLocalPositionX(this Transform t, float x)
    {
        // Local position is relative to the parent, unlike position above, which is in world
        // space.
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform t, float z)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
    }

    //LocalScale
    public static void SetLocalScaleX(this Transform t, float x)
    {
        // For example, SetLocalScaleY(t, 530) on a scale of (1, 450, 1) gives (1, 530, 1).
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
    }

    public static void SetLocalScaleY(this Transform t, float y)
    {
        t.localScale = new Vector3(t.localScale.x, y, t.localScale.z);
    }

    public static void SetLocalScaleZ(this Transform t, float z)
    {
        t.localScale = new Vector3(t.localScale.x, t.localScale.y, z);
    }

}  
