using UnityEngine;

/// <summary>
/// Once startSpinning is set, the wheel turns for spinTime seconds, then stands at endPosition
/// degrees and stops.
/// </summary>
public class WheelScript : MonoBehaviour {

	public int spinTime;
	public bool startSpinning;
	public float endPosition;

	float spinSpeed = 720f;
	float spunTime;

	void Update () {
		if (!startSpinning) {
			return;
		}
		spunTime += Time.deltaTime;
		if (spunTime < spinTime) {
			transform.eulerAngles += new Vector3(0, 0, spinSpeed * Time.deltaTime);
			return;
		}
		transform.eulerAngles = new Vector3(0, 0, endPosition);
		startSpinning = false;
		spunTime = 0;
	}
}
