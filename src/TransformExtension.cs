/*
 * Extension methods that set a Transform's local position and scale, and a RectTransform's anchors
 * from a preset.
 */
using UnityEngine;

public static class TransformExtension
{
    public static void SetLocalPosition(this Transform transform, Vector3 position)
    {
        transform.localPosition = position;
    }

    public static void SetScale(this Transform transform, Vector3 scale)
    {
        transform.localScale = scale;
    }

    public static void SetScale(this Transform transform, float scale)
    {
        // Uniform scale: 2 gives (2, 2, 2).
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetAnchor(this RectTransform transform, AnchorPresets preset)
    {
        // Anchors are fractions of the parent. HorStretchMiddle spans the full width at half
        // height, and VertStretchCenter the full height at half width; any other preset leaves
        // them unchanged.
        switch (preset)
        {
            case AnchorPresets.HorStretchMiddle:
                transform.anchorMin = new Vector2(0, 0.5f);
                transform.anchorMax = new Vector2(1, 0.5f);
                break;
            case AnchorPresets.VertStretchCenter:
                transform.anchorMin = new Vector2(0.5f, 0);
                transform.anchorMax = new Vector2(0.5f, 1);
                break;
        }
    }
}
