/*
 * Samples an ellipse into a closed polyline for the attached LineRenderer and moves a follower
 * object along the same ellipse every frame by advancing followProgress.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class EllipseRenderer : MonoBehaviour {
    [Range(3, 36)]
    public int segments;
	public Vector3[] points;
	public Ellipse ellipse;
	public GameObject follower;
	public float followProgress;
	public float followSpeed;
	LineRenderer lr;
	void Awake () {
		lr = GetComponent<LineRenderer>();
		CalculateEllipse();
	}
	
	// Update is called once per frame
	void Update () {
		follower.transform.localPosition = ellipse.Evaluate(followProgress);
		followProgress += followSpeed * Time.deltaTime;		
	}

	/// <summary>
	/// Samples at progress i/segments: 4 segments give 0, 0.25, 0.5 and 0.75, then the first point
	/// is copied to close the loop.
	/// </summary>
	void CalculateEllipse() {
		points = new Vector3[segments + 1];
		for (int i = 0; i < segments; i++) {
			float progress = (float)i / segments;
			points[i] = ellipse.Evaluate(progress);		
		}
		points[segments] = points[0];
		// OnValidate can run before Awake has set lr, so then only the points array is rebuilt.
		if (lr != null) {
			lr.positionCount = segments + 1;
			lr.SetPositions(points);
		}
	}
	public void OnValidate() {
		CalculateEllipse();
	}
}
