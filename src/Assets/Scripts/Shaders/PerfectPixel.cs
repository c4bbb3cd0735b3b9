using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PerfectOverride{
	public int referenceOrthographicSize;
	public float referencePixelsPerUnit; // reference PPU setting
}

public class PerfectPixel : MonoBehaviour {
	
	public int referenceOrthographicSize;
	public float referencePixelsPerUnit; // reference PPU setting
	public List<PerfectOverride> overrides;

	int lastSize;
	
	void Start () {
		UpdateOrthoSize ();
	}

	PerfectOverride FindOverride(int size){

		return overrides.FirstOrDefault (x => x.referenceOrthographicSize == size);

	}
	
	/// <summary>
	/// Runs only from Start, so later resolution changes are not picked up.
	/// </summary>
	void UpdateOrthoSize () {
		
		// the canvas pixel size
		var height = Screen.height;

		lastSize = height;

		// the ratio we want
		float denom = referenceOrthographicSize / referencePixelsPerUnit * 0.5f;

		// Overrides are keyed by the exact screen height in pixels.
		var settings = FindOverride (lastSize);

		var refPPU = settings != null ? settings.referencePixelsPerUnit : referencePixelsPerUnit;

		// E.g. 1080 px at 16 PPU gives 33.75; divided by 8.4375 this rounds to 4, giving 8.4375.
		float orthographicSize = lastSize / refPPU * 0.5f;

		// divide the the canvas size by the ratio we want to get the number
		// this is the number of pixels that should be on one axis
		float scaleRatio = Mathf.Max(1f, Mathf.Round(orthographicSize / denom));

		// for perfect scaling
		// correct orthographicSize
		orthographicSize /= scaleRatio;

		var cam = GetComponent<Cinemachine.CinemachineVirtualCamera> ();

		cam.m_Lens.OrthographicSize = orthographicSize;

		Debug.Log (lastSize + " " + orthographicSize + " " + scaleRatio + " " + refPPU);

	}

	void Update () {
	}
}
