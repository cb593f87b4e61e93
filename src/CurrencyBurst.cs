/*
 * Spawns currency particles under this object, one every spacing*spawnScale seconds. Each particle
 * is thrown to a random point around the origin and then sent to the target. Update destroys the
 * burst once it has no children, after notifying the data callback and completeAction. The
 * coroutine creates the first particle within LoadWithData, so a burst with a count above zero is
 * not destroyed before it starts; a count of zero ends on the next Update.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CurrencyBurst : MonoBehaviour {
	protected CurrencyBurstData burstData;

	public GameObject particlePrefab;

	public AnimationCurve awayMoveCurve;
	public AnimationCurve awayAnimCurve;
	public AnimationCurve awayEaseCurve;

	public AnimationCurve towardMoveCurve;
	public AnimationCurve towardAnimCurve;
	public AnimationCurve towardEaseCurve;

	public float waitTime;

	public Vector2 distanceRange = new Vector2(.3f, .5f);
	public float spacing = .1f;
	public float awaySpeed = 1.5f;
	public float towardSpeed = 1f;

	public Action<CurrencyBurst> completeAction;

	public virtual void LoadWithData(Sprite[] sprites, Vector3 target, CurrencyBurstData burstData) {
		this.burstData = burstData;

		StartCoroutine(StartAnimation(sprites, target, burstData));
	}

	protected virtual IEnumerator StartAnimation(Sprite[] sprites, Vector3 target, CurrencyBurstData burstData) {
		float currentAngle = 0f;
		for (int i = 0; i < burstData.count; ++i) {
			Sprite sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];

			CurrencyItem item = NewParticle(sprite, Vector3.one);

			// Each particle turns the angle by a random 45 to 90 degrees, so successive particles
			// fan around the circle.
			currentAngle += UnityEngine.Random.Range(Mathf.PI / 4f, Mathf.PI / 2f);

			float distance = UnityEngine.Random.Range(distanceRange.x, distanceRange.y);
			Vector3 angleVector = new Vector3(Mathf.Cos(currentAngle), Mathf.Sin(currentAngle), 0f) * distance;

			item.angleVector = angleVector;
			item.awayMoveCurve = awayMoveCurve;
			item.awaySpeed = awaySpeed;
			item.awayAnimCurve = awayAnimCurve;
			item.awayEaseCurve = awayEaseCurve;
			// The away ease points from the particle's offset spot toward the target, while the
			// toward ease reuses the outward offset.
			item.awayEaseVector = (target - (transform.position + angleVector)).normalized;

			item.waitTime = waitTime;

			item.towardMoveCurve = towardMoveCurve;
			item.towardSpeed = towardSpeed;
			item.towardAnimCurve = towardAnimCurve;
			item.towardEaseCurve = towardEaseCurve;
			item.towardEaseVector = angleVector;

			// Amounts accumulate per particle so the total counts up. Example: startAmount 100 and
			// amount 5 give 105 for the first particle and 115 for the third.
			item.StartAnimation(target, burstData.key, burstData.startAmount + burstData.amount * (i + 1), burstData.callback);

			yield return new WaitForSeconds(spacing * burstData.spawnScale);
		}
	}

	protected virtual CurrencyItem NewParticle(Sprite sprite, Vector3 targetPosition) {
		GameObject newToken = Instantiate(particlePrefab);

		newToken.transform.SetParent(transform);
		newToken.transform.localPosition = Vector3.zero;
		newToken.transform.localScale = Vector3.one;

		UnityEngine.UI.Image image = newToken.GetComponent<UnityEngine.UI.Image>();
		image.sprite = sprite;
		image.SetNativeSize();

		CurrencyItem currencyItem = newToken.GetComponent<CurrencyItem>();

		return currencyItem;
	}

	protected virtual void Update() {
		if (transform.childCount == 0) {
			if ((burstData != null) && (burstData.callback != null)) {
				burstData.callback.DidFinishEarn(burstData.key);
			}

			if (completeAction != null) {
				completeAction(this);
			}

			Destroy(gameObject);
		}	
	}
}
