using UnityEngine;
using System.Collections;

/// <summary>
/// Squash-and-stretch wobble on the transform's scale around the scale it woke with: x and y swing
/// in opposite directions and fade out over the duration, ending back on the resting scale.
/// </summary>
public class JellyBouncer : MonoBehaviour {

	public float amplitude = 0.15f;
	public float frequency = 3f;
	public float duration = 0.6f;

	private Vector3 restingScale;
	private Coroutine bounceRoutine;

	void Awake() {
		restingScale = transform.localScale;
	}

	public void Bounce() {
		StopBounce();
		if (gameObject.activeInHierarchy) {
			bounceRoutine = StartCoroutine(BounceRoutine());
		}
	}

	/// <summary>
	/// Stops a running wobble and puts the resting scale back.
	/// </summary>
	public void StopBounce() {
		if (bounceRoutine != null) {
			StopCoroutine(bounceRoutine);
			bounceRoutine = null;
		}
		transform.localScale = restingScale;
	}

	/// <summary>
	/// One small swell and return, taking 2 / rate seconds: amount is the extra scale at the top,
	/// e.g. 0.05 grows a unit scale to 1.05.
	/// </summary>
	public IEnumerator MiniBounce(float amount, float rate) {
		float half = 1f / rate;
		float time = 0f;
		while (time < 2f * half) {
			time += Time.deltaTime;
			float swell = Mathf.Sin(Mathf.Clamp01(time / (2f * half)) * Mathf.PI) * amount;
			transform.localScale = restingScale * (1f + swell);
			yield return null;
		}
		transform.localScale = restingScale;
	}

	private IEnumerator BounceRoutine() {
		float time = 0f;
		while (time < duration) {
			float wobble = amplitude * (1f - time / duration) * Mathf.Sin(2f * Mathf.PI * frequency * time);
			transform.localScale = new Vector3(restingScale.x * (1f + wobble), restingScale.y * (1f - wobble), restingScale.z);
			time += Time.deltaTime;
			yield return null;
		}
		transform.localScale = restingScale;
		bounceRoutine = null;
	}
}
