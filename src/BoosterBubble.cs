/*
 * Shows a booster order bubble that grows and shrinks with a coroutine, displays the booster's
 * price and thumbnail, and passes a patience value to an optional bar. Show and Hide each stop any
 * running scale coroutine before starting their own, so only one animation drives the scale at a
 * time. The thumbnail is assigned only once the asset loader reports its bundle is loaded, using
 * the location saved by SetBoosterOrder.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

public class BoosterBubble : MonoBehaviour {

	[SerializeField] private PatienceBarFill patienceBar;
	public Image boosterSprite;
	public Text price;
	private Coroutine routine;
	[SerializeField] private ImageAssetPlacer placer;
	/// <summary>
	/// Changes as soon as Show or Hide is called, not when the scale animation finishes.
	/// </summary>
	private bool isActive;
	/// <summary>
	/// Kept so the bundle callback can look up the asset name after loading completes.
	/// </summary>
	private AssetLocation location;

	public void Show() {
		if(this.routine != null) {
			this.StopCoroutine(this.routine);
			this.routine = null;
		}
		this.routine = this.StartCoroutine(this.ShowRoutine());	
		this.isActive = true;
	}

	public void HideInstantly() {
		this.transform.localScale = Vector3.zero;
		this.isActive = false;
	}

	public void Hide() {
		if(this.routine != null) {
			this.StopCoroutine(this.routine);
			this.routine = null;
		}
		this.routine = this.StartCoroutine(this.HideRoutine());	
		this.isActive = false;
	}

	private IEnumerator ShowRoutine() {
		// Starting from the current x scale lets Show reverse a half-finished Hide without a jump;
		// at rate 10 a bubble at scale 0 reaches 1 in about 0.1 seconds.
		float progress = this.transform.localScale.x;
		float increaseRate = 10f;
		while(progress < 1f) {
			progress += Time.deltaTime * increaseRate;
			progress = Mathf.Min(1f, progress);
			this.transform.localScale = new Vector3(progress, progress, progress);
			yield return null;
		}
		yield return null;
		this.transform.localScale = Vector3.one;
		this.routine = null;
	}

	private IEnumerator HideRoutine() {
		// Mirrors ShowRoutine, shrinking from the current scale down to zero.
		float progress = this.transform.localScale.x;
		float increaseRate = 10f;
		while(progress > 0f) {
			progress -= Time.deltaTime * increaseRate;
			progress = Mathf.Max(0f, progress);
			this.transform.localScale = new Vector3(progress, progress, progress);
			yield return null;
		}
		yield return null;
		this.transform.localScale = Vector3.zero;
		this.routine = null;
	}

	public bool IsActive() {
		return this.isActive;
	}

	public void SetVisible(bool isVisible) {
	}

	public void SetPatience(float patience) {
		if(this.patienceBar!=null) {
			this.patienceBar.SetProgress(patience);
		}
	}

	public void SetPatienceLevel(int level) {
	}

	private void DidLoadBundle(string bundlename) {
		// Unity's overloaded null check makes this skip the work if the bubble was destroyed
		// before the bundle finished loading.
		if(this != null && this.boosterSprite != null) {
			this.boosterSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(this.location.assetName, typeof(Sprite));
		}
	}

	public void SetBoosterOrder(BoosterData data) {
		this.location = data.thumbnail;
		AssetLoader.Instance.LoadAssetBundle(data.thumbnail.assetBundleName, DidLoadBundle);
		this.price.text = ""+data.price;
	}

	public void Clean() {

	}

}
