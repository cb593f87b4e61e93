/*
 * Drives a full-screen tinted blur overlay by lerping the Image colour and a `_BlurAmount` shader
 * float together. There are three targets: dark, darker and off. Each public call cancels the
 * running animation and starts from the current colour and currentBlur. Animated calls ease in
 * over a coroutine, and non-animated calls jump to the end state. Only the animated hide disables
 * the image when it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class BlurShaderPanel : MonoBehaviour 
{
	public Image image;
	public Material material;

	[SerializeField]
	private Color offColor = Color.white;
	[SerializeField]
	private Color darkColor = Color.black;
	[SerializeField]
	private Color darkerColor = Color.black;

	/// <summary>
	/// currentColor is declared but never read or written here; the colour is read back from
	/// image.color instead.
	/// </summary>
	Color currentColor;

	[SerializeField]
	private float offBlur;
	[SerializeField]
	private float darkBlur = 0.6f;
	[SerializeField]
	private float darkerBlur = 0.8f;

	/// <summary>
	/// Last blur amount written by SetBlur. It lets the next transition start from where the
	/// previous one stopped, including one cut off midway.
	/// </summary>
	float currentBlur;

	Coroutine routine;

	void Start()
	{
		image = GetComponent<Image> ();
		// A per-panel copy of the material, so setting `_BlurAmount` does not change other images
		// sharing the asset.
		image.material = Instantiate (material);
		image.enabled = false;
	}

	[ContextMenu("Show Dark")]
	public void ShowBlur(bool animated = true)
	{
		if (routine != null) {
			StopCoroutine (routine);
		}

		image.enabled = true;

		if (animated) {
			// The start colour and blur are captured now. Later changes to image.color do not
			// alter this animation's start point.
			routine = StartCoroutine (AnimateProgress (image.color, darkColor, currentBlur, darkBlur, 5.0f));
		} else {
			SetProgress (image.color, darkColor, 1.0f);
			SetBlur (currentBlur, darkBlur, 1.0f);
		}
	}

	[ContextMenu("Show Darker")]
	public void ShowDarkerBlur(bool animated = true)
	{
		if (routine != null) {
			StopCoroutine (routine);
		}

		image.enabled = true;

		if (animated) {
			routine = StartCoroutine (AnimateProgress (image.color, darkerColor, currentBlur, darkerBlur, 5.0f));
		} else {
			SetProgress (image.color, darkerColor, 1.0f);
			SetBlur(currentBlur, darkerBlur, 1.0f);
		}
	}

	[ContextMenu("Hide Blur")]
	public void HideBlur(bool animated = true)
	{
		if (routine != null) {
			StopCoroutine (routine);
		}

		if (animated) {
			routine = StartCoroutine (AnimateProgress (image.color, offColor, currentBlur, offBlur, 5.0f, () => {
				image.enabled = false;
			})) ;
		} else {
			SetProgress (image.color, offColor, 1.0f);
			SetBlur(currentBlur, offBlur, 1.0f);
		}
	}

	private IEnumerator AnimateProgress(Color start, Color end, float startValue, float endValue, float rate, Action callback = null)
	{
		float progress = 0.0f;

		// Progress eases toward 1 by rate×deltaTime of the remaining gap each frame. With rate 5
		// at 60 fps it goes about 0, 0.083, 0.16 and so on. It stops within 0.1 of 1, then snaps
		// to exactly 1 below.
		while (Mathf.Abs (progress - 1.0f) > 0.1f) 
		{
			SetProgress (start, end, progress);
			SetBlur (startValue, endValue, progress);

			progress = Mathf.Lerp (progress, 1.0f, rate * Time.deltaTime);
			yield return null;
		}

		SetProgress (start, end, 1.0f);
		SetBlur (startValue, endValue, 1.0f);

		// The optional completion action is handed to Callback.Trigger after the final values are
		// applied.
		Callback.Trigger (callback);
	}

	private void SetProgress(Color startColor, Color endColor, float endProgress)
	{
		image.color = Color.Lerp (startColor, endColor, endProgress);
	}

	private void SetBlur(float startBlur, float endBlur, float endProgress)
	{
		currentBlur = Mathf.Lerp (startBlur, endBlur, endProgress);
		image.material.SetFloat ("_BlurAmount", currentBlur);
	}
}
