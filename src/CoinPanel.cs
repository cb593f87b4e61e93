/*
 * Shows the player's coin total in a text label, driven by CoinChangeEvent. A drop in coins is
 * shown at once. A rise counts up from the shown value to the new total over half a second and
 * bounces the panel. targetCoins holds the latest total, and the coroutine reads it every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using TalnoRa.Constants;

public class CoinPanel : MonoBehaviour 
{
	[SerializeField]
	private Text priceText;
	private Coroutine priceRoutine;

	private float targetCoins;
	/// <summary>
	/// The value currently displayed, which may be between the old total and targetCoins.
	/// </summary>
	private float lerpedCoins;

	[SerializeField]
	private JellyBouncer bouncer;

	void OnEnable()
	{
		EventManager.Instance.AddListener<CoinChangeEvent> (DidEarnCoins);
	}

	void OnDisable()
	{
		// Removal is skipped when no EventManager instance exists.
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<CoinChangeEvent> (DidEarnCoins);
		}
	}

	private void DidEarnCoins(CoinChangeEvent coinEvent)
	{
		float coins = coinEvent.coins; 

		targetCoins = coins;

		// When the new total equals the shown value, neither branch runs and nothing changes.
		if (targetCoins < lerpedCoins) {
			{
				if (priceRoutine != null) {
					StopCoroutine (priceRoutine);
				}
				priceRoutine = null;

				lerpedCoins = targetCoins;
				priceText.text = Constants.FormattedCoins ((int)lerpedCoins);
			}

		} else if (targetCoins > lerpedCoins) {
			{
				if (priceRoutine != null) {
					StopCoroutine (priceRoutine);
				}
				priceRoutine = null;

				float duration= 0.5f;

				// The count starts from the shown value. For example, shown 100 and new 200
				// displays 150 after 0.25 s.
				priceRoutine = StartCoroutine (PriceRoutineAnimation (lerpedCoins, duration));

				bouncer.Bounce ();
			}
		} 
	}

	private IEnumerator PriceRoutineAnimation (float startCoin, float duration)
	{
		float runtime = 0;

		while (runtime < duration) {
			runtime += Time.deltaTime;
			// Clamped so the last frame cannot overshoot targetCoins when runtime passes the
			// duration.
			float progress = Mathf.Clamp (runtime / duration, 0.0f, 1.0f);
			lerpedCoins = Mathf.Lerp (startCoin, targetCoins, progress);

			priceText.text = Constants.FormattedCoins ((int)lerpedCoins);
			yield return null;
		}

		lerpedCoins = targetCoins;
		priceText.text = Constants.FormattedCoins ((int)lerpedCoins);
		priceRoutine = null;
	}
}
