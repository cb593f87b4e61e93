/*
 * Drives the refill indicator shown over an IRefillable: a banner, an icon and a localized label
 * on the game canvas. Initialize loads the arrow and spin sprites and sets the render order, and
 * must run first. Empty shows the arrow, starts a looping bounce and spawns the "tap to refill"
 * label. OnRefill swaps the label text and the spinning icon, using the label that Empty created.
 * Full stops both coroutines, hides the sprites and removes the label, and each state change is
 * reported back to the refillable.
 */
using UnityEngine;
using System.Collections;
using Lanretor.AssetLoader;
using Bribedex;
using UnityEngine.UI;
using SmartLocalization;

public class Refiller : MonoBehaviour, IGenericButtonDelegate
{
	public IRefillable refillable;
	public SpriteRenderer indicator;
	public SpriteRenderer indicatorIcon;
	public Vector3 bounceOrigin;
	public Vector3 bounceDestination;
	public int fontSize = 20;
	
	private Coroutine indicatorBounce;
	private Coroutine indicatorRotate;
	public int sortOrder;
	public bool isEmpty;
	public GenericButton button;
	GameObject textObject;
	public GameObject textPrefab;
	
	Sprite arrowSprite;
	Sprite spinSprite;
	
	/// <summary>
	/// Sets the icon to draw one order above the banner so it stays on top; the banner is left
	/// hidden until Empty.
	/// </summary>
	public void Initialize()
	{
		 arrowSprite = AssetLoader.Instance.ObjectForKey<Sprite>("game_refill_arrow");
		 spinSprite = AssetLoader.Instance.ObjectForKey<Sprite>("game_refill_loop");
		
		
		indicator.enabled = true;
		indicator.sortingOrder = sortOrder;
		indicator.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("game_refill_banner");
		indicator.enabled = false;
		
		indicatorIcon.enabled = true;
		indicatorIcon.sortingOrder = sortOrder+1;
		
		// The icon stays visible only when the refiller starts out already empty.
		if (!isEmpty)
		{
			indicatorIcon.enabled = false;
		}
	}
	
	
	public void Empty()
	{
		isEmpty = true;
		
		indicatorIcon.enabled = indicator.enabled = true;
		indicatorIcon.sprite = arrowSprite;
		// Clears any tilt left by the spin coroutine so the arrow shows upright again.
		indicatorIcon.transform.localRotation = Quaternion.identity;
		
		// Guarded so that calling Empty twice does not start a second bounce loop on the same
		// banner.
		if (indicatorBounce == null)
		{
			indicatorBounce = StartCoroutine(IndicatorBounce());
		}
		// Replaces any earlier label so that only one exists at a time.
		if (textObject != null)
		{
			Destroy(textObject);
			textObject = null;
		}
		textObject = (GameObject)Instantiate(textPrefab);
		textObject.transform.SetParent(GameManager.Instance.GameCanvas.transform);
		textObject.transform.position = this.transform.position;
		textObject.transform.localScale = Vector3.one;
		
		Text text = textObject.GetComponent<Text>();
		text.text = LanguageManager.Instance.GetTextValue("Game.TapToRefill");
		text.fontSize = fontSize;
		
		refillable.DidEmpty();
	}
	
	/// <summary>
	/// Turns the transform at 360 degrees per second, scaled by frame time so the speed does not
	/// depend on frame rate, until Full stops it.
	/// </summary>
	IEnumerator Rotate(Transform rotateable)
	{
		float speed = 360;
		
		while (true)
		{
			Vector3 rotation = rotateable.transform.localRotation.eulerAngles;
			
			rotation.z += Time.deltaTime * speed; 
			rotateable.transform.localRotation = Quaternion.Euler(rotation);
			yield return null;
		}
	}
	
	public void OnRefill()
	{
		Text text = textObject.GetComponent<Text>();
		text.text = LanguageManager.Instance.GetTextValue("Game.Refilling");
		
		indicatorIcon.sprite = spinSprite;
		
		// Guarded so that repeated taps do not stack several spin loops.
		if (indicatorRotate == null)
		{
			indicatorRotate = StartCoroutine(Rotate(indicatorIcon.transform));
		}
	}
	
	public void Full()
	{
		Destroy(textObject);
		if (indicatorBounce != null)
		{
			StopCoroutine(indicatorBounce);
		}
		indicatorBounce = null;
		
		StopCoroutine(indicatorRotate);
		indicatorRotate = null;
		
		indicatorIcon.enabled = indicator.enabled = false;
		
		refillable.DidFull();
	}
	
	/// <summary>
	/// Moves the banner from origin to destination and back, 0.5 s each way, for a 1 s cycle,
	/// waiting for each move before starting the next.
	/// </summary>
	IEnumerator IndicatorBounce()
	{
		while (true)
		{
			yield return StartCoroutine(indicator.MoveObject<SpriteRenderer>(bounceOrigin, bounceDestination, 0.5f));
			yield return StartCoroutine(indicator.MoveObject<SpriteRenderer>(bounceDestination, bounceOrigin, 0.5f));
		}
	}
	
	public void DidPressButton(GenericButton button)
	{
		refillable.DidPressRefill();
	}
	
	public void OnHighlightButton(GenericButton button)
	{
	}
	
	public void OnUnhighlightButton(GenericButton button)
	{
	}
}
