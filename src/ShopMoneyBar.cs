using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TalnoRa.Constants;

/// <summary>
/// One currency counter of the coin HUD. Flying currency particles report the running total as
/// they land, and each landing bumps the counter.
/// </summary>
public class ShopMoneyBar : MonoBehaviour, ICurrencyCallback {

	[SerializeField]
	private Text amountText;

	[SerializeField]
	private JellyBouncer bouncer;

	public float countDuration = 0.5f;

	private float shownAmount;
	private float targetAmount;
	private Coroutine countRoutine;

	/// <summary>
	/// Shows a new total. Animated, the counter runs up or down from the value now shown.
	/// </summary>
	public void DidChangeCoins(float value, bool animated) {
		targetAmount = value;
		StopCounting();

		if (animated && gameObject.activeInHierarchy) {
			countRoutine = StartCoroutine(CountRoutine(shownAmount, value));
		}
		else {
			ShowAmount(value);
		}
	}

	public void DidEarnCurrency(string type, float value) {
		DidChangeCoins(value, false);
		if (bouncer != null) {
			bouncer.Bounce();
		}
	}

	/// <summary>
	/// The last particle of a burst has landed, so the counter settles on its total.
	/// </summary>
	public void DidFinishEarn(string key) {
		StopCounting();
		ShowAmount(targetAmount);
	}

	private void StopCounting() {
		if (countRoutine != null) {
			StopCoroutine(countRoutine);
			countRoutine = null;
		}
	}

	private IEnumerator CountRoutine(float from, float to) {
		float time = 0f;
		while (time < countDuration) {
			time += Time.deltaTime;
			ShowAmount(Mathf.Lerp(from, to, time / countDuration));
			yield return null;
		}
		ShowAmount(to);
		countRoutine = null;
	}

	private void ShowAmount(float amount) {
		shownAmount = amount;
		amountText.text = Constants.FormattedCoins(amount);
	}
}
