/*
 * Drives one mixing cup: its fill data, layered sprites, drag responses and pour animation. A cup
 * starts face down and empty, with fillData null. Fill stores or bit-merges fill data, while
 * StartFill and the shader progress setters drive what is drawn. Pour runs a coroutine that tilts
 * the cup and streams into targetCup through the line renderer, then reports back through
 * targetCup.OnPour and DidFinishPour, so targetCup must be set before Pour. Drag callbacks from
 * the Draggable scale, re-layer and flip the cup and raise tutorial events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Lanretor.AssetLoader;
using Lanretor.Touch;
using TalnoRa.Constants;

public class Cup : MonoBehaviour, IDraggable {
	private Fill fillData;

	public Fill FillData { 
		get {
			return fillData;
		}
	}

	public Draggable draggable;

	public int cupIndex;

	[SerializeField]
	private MeshRenderer fillSprite;

	[SerializeField]
	private SpriteRenderer frontSprite;

	[SerializeField]
	private SpriteRenderer backSprite;

	[SerializeField]
	private SpriteRenderer faceDownSprite;

	[SerializeField]
	private SpriteRenderer symbolSprite;

	[SerializeField]
	private int currentZOrder;

	public ServingCup targetCup;
	public int endZOrder;

	public AudioSource audioSource;

	public AudioClip pourClip;
	public AudioClip selectClip;

	[SerializeField]
	private MeshRenderer lineRenderer;

	private float fillProgress;

	private float startPercentage = 0.4f;

	private float endPercentage = 0.9f;

	private float startDiagonalPercentage = 0.2f;

	private float endDiagonalPercentage = 0.9f;

	private Coroutine currentRoutine;

	void OnSpawn() {

	}

	void OnDespawn() {

	}

	void OnDestroy() {
		draggable.isDraggable = false;
	}

	/// <summary>
	/// Registers as the drag delegate and resets the shaders: no diagonal, zero progress, and the
	/// stream line fully extended but hidden. A new cup therefore shows as an empty, face-down cup.
	/// </summary>
	void Awake() {
		draggable.dragDelegate = this;
		draggable.isDraggable = true;

		fillSprite.material.SetFloat("_UseDiagonal", 0f);
		fillSprite.material.SetFloat("_Progress", 0f);

		lineRenderer.material.SetFloat("_TopProgress", 1f);
		lineRenderer.material.SetFloat("_BottomProgress", 1f);
		lineRenderer.enabled = false;

		fillProgress = 0f;

		fillData = null;

		TurnUpright(false);
	}

	/// <summary>
	/// If the cup already holds a fill, the color blends over fillRate seconds from the old primary
	/// to the primary of the combined key, the bitwise OR of both FillValues. An empty cup switches
	/// color at once. fillKey then picks the color-blind textures, and the table symbol takes the
	/// poured color at 0.7 alpha. fillData itself is not changed here; Fill updates it.
	/// </summary>
	public void StartFill(Fill newFill, float fillRate) {
		short fillKey;

		Color fillColor = newFill.Primary;
		if (fillData != null) {
			fillKey = (short)(newFill.FillValue | fillData.FillValue);
			fillColor = Bribedex.Singleton<GameManager>.Instance.FillForKey(fillKey).Primary;

			StartCoroutine(MergeColors(fillData.Primary, fillColor, fillRate));
		} else {
			fillKey = newFill.FillValue;
			fillSprite.material.color = newFill.Primary;
			lineRenderer.material.color = newFill.Primary;
		}
		TurnUpright(true);

		Color symbolColor = newFill.Primary;
		symbolColor.a = 0.7f;
		CupArea.SymbolUpdate(cupIndex, symbolColor);

		List<Texture> textures = Bribedex.Singleton<GameManager>.Instance.ColorTexturesForKey(fillKey);

		ColorBlindSettings.AddColorTexturesToMaterial(fillSprite.material, textures, new Vector2(1f, 1f), ColorBlindSettings.PixelLuminance(fillColor));
		ColorBlindSettings.AddColorTexturesToMaterial(lineRenderer.material, textures, new Vector2(.1f, 1f), ColorBlindSettings.PixelLuminance(fillColor));
	}

	/// <summary>
	/// Dims the slot's table symbol back to the 0.3-alpha black that CupArea uses for idle slots.
	/// </summary>
	public void OnFillEnd() {
		CupArea.SymbolUpdate(cupIndex, new Color(0f, 0f, 0f, 0.3f));
	}

	/// <summary>
	/// Clamping holds the end color if a frame overshoots. The assignment after the loop also
	/// covers a fillRate of zero or less, where the loop never runs.
	/// </summary>
	private IEnumerator MergeColors(Color startColor, Color endColor, float fillRate) {
		float currentTime = 0f;
		while (currentTime < fillRate) {
			currentTime += Time.deltaTime;

			float progress = Mathf.Clamp(currentTime / fillRate, 0f, 1f);
			Color newColor = Color.Lerp(startColor, endColor, progress);

			fillSprite.material.color = newColor;
			lineRenderer.material.color = newColor;

			yield return null;
		}

		fillSprite.material.color = endColor;
		lineRenderer.material.color = endColor;
	}

	public void SetMixingCupData(MixingCupData data) {
		frontSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.front, typeof(Sprite));
		backSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.back, typeof(Sprite));
		faceDownSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.faceDown, typeof(Sprite));

		// Only the main texture is copied from the loaded material, so the fill keeps its own
		// shader and the parameters set in Awake.
		Material fillMat = AssetLoader.Instance.ObjectForKey<Material>(data.cupFill, typeof(Material));
		fillSprite.material.mainTexture = fillMat.mainTexture;

		ParticleAssetPlacer placer = GetComponent<ParticleAssetPlacer>();
		if (placer) {
			placer.ReplaceAssets(null);
		}
	}

	public void SetSymbolAsset(Sprite symbolAsset) {
		symbolSprite.sprite = symbolAsset;
	}

	/// <summary>
	/// Layers from back to front: back at startOrder-1, fill at startOrder, front and face-down at
	/// +1, symbol and pour line at +2. Example: 340 gives 339, 340, 341 and 342.
	/// </summary>
	public void SetZOrder(int startOrder) {
		currentZOrder = startOrder;

		frontSprite.sortingOrder = startOrder + 1;
		fillSprite.sortingOrder = startOrder;
		backSprite.sortingOrder = startOrder - 1;
		faceDownSprite.sortingOrder = startOrder + 1;
		symbolSprite.sortingOrder = startOrder + 2;
		lineRenderer.sortingOrder = startOrder + 2;
	}

	/// <summary>
	/// Progress only rises; smaller values are ignored. The 0–1 input maps onto 0.4–0.9 of the
	/// shader range, so 0.5 gives 0.65.
	/// </summary>
	public void SetFillProgress(float progress) {
		if (fillProgress < progress) {
			fillProgress = progress;
			fillSprite.material.SetFloat("_Progress", Mathf.Lerp(startPercentage, endPercentage, fillProgress));
		}
	}

	/// <summary>
	/// Unlike SetFillProgress, this accepts any value and maps 0–1 onto 0.2–0.9; PourRoutine drives
	/// it from 1 down to 0.
	/// </summary>
	public void SetDiagonalProgress(float progress) {
		fillSprite.material.SetFloat("_DiagonalProgress", Mathf.Lerp(startDiagonalPercentage, endDiagonalPercentage, progress));
	}

	public bool IsCleanable() {
		return fillData != null;
	}

	/// <summary>
	/// An empty cup takes the new fill as it is. Otherwise the two FillValues are ORed to look up
	/// the merged fill, e.g. 1|2 gives key 3. That fill's refill, price and discard cost are then
	/// set to the sums of both inputs.
	/// </summary>
	public virtual void Fill(Fill newFill) {
		if (fillData == null) {
			SetFill(newFill);
		} else {
			short mergeKey = (short)(newFill.FillValue | fillData.FillValue);
			Fill mergedFill = Bribedex.Singleton<GameManager>.Instance.FillForKey(mergeKey);
			
			mergedFill.patienceRefill = newFill.patienceRefill + fillData.patienceRefill;
			mergedFill.fillPrice = newFill.fillPrice + fillData.fillPrice;
			mergedFill.discardCost = newFill.discardCost + fillData.discardCost;

			SetFill(mergedFill);
		}
	}

	private void SetFill(Fill fill) {
		fillData = fill;
		fillSprite.material.color = fill.Primary;

		// Tutorial steps can wait on a specific mix, keyed by the resulting FillValue.
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_MIX_COLOR_" + fill.FillValue));
	}

	/// <summary>
	/// True only when every bit of fillKey is set in the fill. Example: FillValue 5 with key 4
	/// gives 5&amp;4=4, so true; key 6 gives 4, so false.
	/// </summary>
	public bool ContainsFillKey(short fillKey) {
		if (fillData == null) {
			return false;
		}

		return (FillData.FillValue & fillKey) == fillKey;
	}

	#region Pour Logic
	public void Pour() {
		fillSprite.material.SetFloat("_UseDiagonal", 1f);
		lineRenderer.enabled = true;

		lineRenderer.material.SetFloat("_TopProgress", 1f);
		lineRenderer.material.SetFloat("_BottomProgress", 1f);

		LineFillRenderer lineRenderSettings = lineRenderer.GetComponent<LineFillRenderer>();
		lineRenderSettings.SetLength(targetCup.fillHeight);

		StartCoroutine(PourRoutine());
	}

	private void OnPour() {
		targetCup.OnPour(this);
	}

	public void DidFinishPour() {
		targetCup.DidFinishPour(this);
	}

	/// <summary>
	/// Needs a fill; IsCleanable reports whether fillData is set.
	/// </summary>
	public void Clean() {
		Bribedex.Singleton<GameManager>.Instance.Spend(fillData.discardCost);
	}

	/// <summary>
	/// Upright shows the body and fill and hides the face-down art and symbol; face down does the
	/// reverse.
	/// </summary>
	private void TurnUpright(bool upright) {
		frontSprite.enabled = upright;
		fillSprite.enabled = upright;
		backSprite.enabled = upright;
		faceDownSprite.enabled = !upright;
		symbolSprite.enabled = !upright;
	}

	/// <summary>
	/// The value set after the loop pins the exact end, since the last step inside the loop uses a
	/// fraction below 1.
	/// </summary>
	private IEnumerator ProgressAnimation(string name, float startProgress, float endProgress, float duration) {
		lineRenderer.material.SetFloat(name, startProgress);
		float val = 0f;
		while (val < duration) {
			lineRenderer.material.SetFloat(name, Mathf.Lerp(startProgress, endProgress, val / duration));

			val += Time.deltaTime;
			yield return null;
		}

		lineRenderer.material.SetFloat(name, endProgress);
	}

	private IEnumerator RotateTo(Vector3 startRotation, Vector3 endRotation, float duration) {
		transform.rotation = Quaternion.Euler(startRotation);

		float currentRotation = 0f;
		while (currentRotation < duration) {
			currentRotation += Time.deltaTime;

			float progress = currentRotation / duration;
			transform.rotation = Quaternion.Euler(Vector3.Lerp(startRotation, endRotation, progress));

			yield return null;
		}

		transform.rotation = Quaternion.Euler(endRotation);
	}

	/// <summary>
	/// Tilts to 45 degrees in 0.2s, starts the target's pour and retracts the stream's bottom. Over
	/// 0.6s it then drains this cup's diagonal fill from 1 to 0 while the target fills from 0 to 1.
	/// Once the remaining fraction drops under 0.3, about 0.42s in, the stream's top retracts; the
	/// spoutDown check starts that only once. Finally the line hides, OnPour fires after 0.15s, the
	/// cup tilts back, and DidFinishPour is reported after a 0.2s pause.
	/// </summary>
	private IEnumerator PourRoutine() {
		yield return StartCoroutine(RotateTo(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 45f), .2f));

		targetCup.StartPour(FillData);

		audioSource.clip = pourClip;
		AudioManager.PlaySFX(audioSource);

		StartCoroutine(ProgressAnimation("_BottomProgress", 1f, 0f, .2f));

		Coroutine spoutDown = null;

		float duration = .6f;
		float currentDuration = duration;
		while (currentDuration > 0f) {
			currentDuration -= Time.deltaTime;

			float progress = Mathf.Clamp(currentDuration / duration, 0f, 1f);
			SetDiagonalProgress(progress);
			targetCup.FillProgress(1f - progress);

			if (progress < .3 && spoutDown == null) {
				spoutDown = StartCoroutine(ProgressAnimation("_TopProgress", 1f, 0f, .2f));
			}

			yield return null;
		}

		SetDiagonalProgress(0f);
		lineRenderer.enabled = false;

		yield return new WaitForSeconds(.15f);

		OnPour();

		yield return StartCoroutine(RotateTo(new Vector3(0f, 0f, 45f), new Vector3(0f, 0f, 0f), .2f));

		yield return new WaitForSeconds(.2f);

		DidFinishPour();
	}
	#endregion

	#region IDraggable implementation

	public void EnableCupDrag(bool enable) {
		draggable.isDraggable = enable;
	}

	/// <summary>
	/// Lifts the cup to 1.1 scale and sorting base 360, so it draws above cups at rest (340 once
	/// dropped in a slot), and keeps it upright while held.
	/// </summary>
	public void DidBeginDrag(Draggable draggable) {
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUP_BEGIN_DRAG"));

		transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		
		this.SetZOrder(360);

		audioSource.clip = selectClip;
		AudioManager.PlaySFX(audioSource);

		TurnUpright(true);
	}

	/// <summary>
	/// A failed drop restores normal scale and replays the select sound. Only an empty cup that was
	/// not dropped turns face down again. In both cases sorting falls back to endZOrder.
	/// </summary>
	public void DidEndDrag(Draggable draggable, bool didDrop) {
		if (!didDrop) {
			transform.localScale = Vector3.one;
		}

		if (didDrop) {
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUP_SUCCESS_DROP"));
		} else {
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUP_FAIL_DROP"));
		}

		SetZOrder(endZOrder);

		if (!didDrop) {
			audioSource.clip = selectClip;
			AudioManager.PlaySFX(audioSource);
		}

		if (fillData == null && !didDrop) {
			TurnUpright(false);
		}
	}
	#endregion
}
