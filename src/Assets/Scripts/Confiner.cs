/*
 * Each time inspector values change, it rewrites the first path of the PolygonCollider2D as a
 * width-by-height rectangle centred on the object. Example: 10 by 6 gives corners (±5, ±3).
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class Confiner : MonoBehaviour
{
    public int width;
    public int height;

    private void OnValidate()
    {
        var points = new Vector2[] {
            new Vector2(-width, height) / 2,
            new Vector2(-width, -height) / 2,
            new Vector2(width, -height) / 2,
            new Vector2(width, height) / 2,
        };

        var poly = GetComponent<PolygonCollider2D>();
        poly.SetPath(0, points);
    }
}
