using UnityEngine;

/// <summary>
/// Shakes its object about its start position every frame; StarMap sets masterMult each frame, so
/// the shake settles at 0 and is full at 1.
/// </summary>
public class Shake : MonoBehaviour {
	public float amplitude = 0.05f;
	public float masterMult = 1f;
	Vector3 startPos;

	void Start () {
		startPos = transform.localPosition;
	}

	void Update () {
		transform.localPosition = startPos + (Vector3)(Random.insideUnitCircle * amplitude * masterMult);
	}
}
