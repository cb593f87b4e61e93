/*
 * Animates one currency particle: it moves out along angleVector, waits waitTime seconds, flies to
 * a target, reports its type and value to the callback, then destroys its own GameObject. Each leg
 * advances progress from 0 toward 1 and samples three curves with it: one shapes the lerp from
 * start to end, one scales an offset added along an ease vector, and one drives the animator's
 * Blend parameter. The curves, vectors and speeds are public but hidden from the Inspector.
 */
using UnityEngine;
using System.Collections;

public class CurrencyItem : MonoBehaviour {

	// Ease in to away
	[HideInInspector]
	public AnimationCurve awayMoveCurve;
	public Animator animator;
	[HideInInspector]
	public AnimationCurve awayAnimCurve;
	[HideInInspector]
	public AnimationCurve awayEaseCurve;
	[HideInInspector]
	public Vector3 awayEaseVector;
	[HideInInspector]
	public float awaySpeed = 2f;
	// Ease in to toward
	[HideInInspector]
	public AnimationCurve towardMoveCurve;
	[HideInInspector]
	public AnimationCurve towardAnimCurve;
	[HideInInspector]
	public AnimationCurve towardEaseCurve;
	[HideInInspector]
	public Vector3 towardEaseVector;
	[HideInInspector]
	public float towardSpeed = 1;

	[HideInInspector]
	public Vector3 angleVector;
	[HideInInspector]
	public float waitTime;

	string typeKey;
	float value;

	public void StartAnimation(Vector3 targetPosition, string type, float value, ICurrencyCallback callback){
		// StartCoroutine runs until the first yield before typeKey and value are assigned, but the
		// callback reads them only after both legs finish, so they are set by then.
		this.StartCoroutine(this.ParticleAnimation(targetPosition, callback));
		this.typeKey = type;
		this.value = value;
	}

	private IEnumerator ParticleAnimation(Vector3 targetPosition, ICurrencyCallback callback){
		yield return this.StartCoroutine(this.MoveAway());
		yield return new WaitForSeconds(this.waitTime);
		yield return this.StartCoroutine(this.MoveToward(targetPosition));
		if(callback != null) {
			callback.DidEarnCurrency(this.typeKey, this.value);
		}
		GameObject.Destroy(this.gameObject);
	}

	private IEnumerator MoveAway(){
		Vector3 start = this.transform.position;
		Vector3 end = this.transform.position + this.angleVector;
		float progress = 0;
		while(progress < 1){
			// Progress may overshoot 1 on the last frame before the loop exits; with awaySpeed 2
			// this leg lasts about half a second.
			progress += Mathf.Clamp(Time.deltaTime * this.awaySpeed, 0f, 1f);
			this.transform.position = Vector3.Lerp(start, end, this.awayMoveCurve.Evaluate(progress));
			this.transform.position += this.awayEaseCurve.Evaluate(progress) * this.awayEaseVector;
			float animCurveValue = this.awayAnimCurve.Evaluate(progress);
			animator.SetFloat("Blend", animCurveValue);
			yield return null;
		}
	}

	private IEnumerator MoveToward(Vector3 targetPosition){
		// Starts from wherever the away leg left the item; with towardSpeed 1 the flight lasts
		// about one second.
		Vector3 start = this.transform.position;
		float progress = 0;
		while(progress < 1){
			progress += Mathf.Clamp(Time.deltaTime * this.towardSpeed, 0f, 1f);
			this.transform.position = Vector3.Lerp(start, targetPosition, this.towardMoveCurve.Evaluate(progress));
			// The item ends exactly on targetPosition only if towardMoveCurve is 1 and
			// towardEaseCurve is 0 at the final progress.
			this.transform.position += this.towardEaseCurve.Evaluate(progress) * this.towardEaseVector;
			float animCurveValue = this.towardAnimCurve.Evaluate(progress);
			animator.SetFloat("Blend", animCurveValue);
			yield return null;
		}
	}
}
