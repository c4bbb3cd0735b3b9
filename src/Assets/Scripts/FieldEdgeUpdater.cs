/*
 * In the editor, places Left and Right half of Distance either side of the origin and stretches
 * Quad's x scale to Distance; for example, 9 puts the edges at -4.5 and 4.5.
 */
using UnityEngine;

public class FieldEdgeUpdater : MonoBehaviour
{
    public GameObject Left;
    public GameObject Right;
    public GameObject Quad;
    [Range(5.0f, 35.0f)]
    public float Distance = 9;
    void OnValidate()
    {
        var localDistance = Distance / 2;
        if (Left) Left.transform.localPosition = localDistance * Vector2.left;
        if (Right) Right.transform.localPosition = -1 * localDistance * Vector2.left;
        if (Quad) Quad.transform.localScale = new Vector3(Distance, 1, 1);
    }
}
