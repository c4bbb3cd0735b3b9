/*
 * Ellipse.Evaluate maps progress to a point on an ellipse centred on the origin. 0 gives (0,
 * scale.y), 0.25 gives (scale.x, 0), and 1 is a full turn.
 */
using System;
using UnityEngine;

[Serializable]
public class Ellipse
{
    public Vector2 scale;
    
    public Vector3 Evaluate(float progress) {
        float radians = progress * 360 * Mathf.Deg2Rad;
        var x = Mathf.Sin(radians) * scale.x;
        var y = Mathf.Cos(radians) * scale.y;
        return new Vector3(x, y, 0);
    }
}
