/*
 * Runs a loading overlay that animates the material's _Progress value from 0 to 1 on Show and back
 * to 0 on Hide, calling a callback at the end of each. Start instantiates a Resources prefab as a
 * child, choosing the spine or sprite path from SystemSettings, and takes its Animator for the
 * Show and Hide triggers. Show and Hide share one coroutine slot.
 */
using System.Collections;
using System.Collections.Generic;
using Bribedex;
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	private Coroutine routine;

	public MeshRenderer mainBackground;

	public Animator staticAnimator;

	public string spriteLocation;
	public string spineLocation;

	void Start() {
		if (SystemSettings.UseSpineForLoading) {
			var prefabObj = LoadResourcesGameObject(spineLocation);
			var loadingInstance = Instantiate(prefabObj);
			loadingInstance.transform.SetParent(this.transform);
			loadingInstance.transform.localPosition = new Vector3(0,0,1);
			staticAnimator = loadingInstance.GetComponent<Animator>();
		} else {
			var prefabObj = LoadResourcesGameObject(spriteLocation);
			var loadingInstance = Instantiate(prefabObj);
			loadingInstance.transform.SetParent(this.transform);
			loadingInstance.transform.localPosition = new Vector3(0,0,1);
			staticAnimator = loadingInstance.GetComponent<Animator>();
		}

	}

	GameObject LoadResourcesGameObject(string file) {
		return Resources.Load<GameObject>(file);
	}

	public virtual void Show(System.Action callback) {
		// Nothing clears routine when ShowScreen ends, so further Show calls are ignored until a
		// Hide has completed.
		if (routine == null) {
			routine = StartCoroutine(ShowScreen(callback));
		}
	}

	IEnumerator ShowScreen(System.Action callback) {
		if (staticAnimator != null) {
			staticAnimator.SetTrigger("Show");
		}

		float progress = 0f;

		while (progress < 1f) {
			// Progress rises by frame time, so the fill takes about one second; at 60 fps that is
			// roughly 60 frames.
			progress += Time.deltaTime * 1f;
			progress = Mathf.Clamp(progress, 0f, 1f);
			SetProgress(progress);
			yield return null;
		}

		SetProgress(1.0f);
		yield return null;
		// The callback runs one frame after progress reaches 1.
		callback();
	}

	void SetProgress(float progress) {
		mainBackground.material.SetFloat("_Progress", progress);
	}

	/// <summary>
	/// Stops any running show or hide before starting, so a Hide always proceeds.
	/// </summary>
	public virtual void Hide(System.Action callback) {
		if (routine != null) {
			StopCoroutine(routine);
		}
		routine = StartCoroutine(HideScreenAnimation(callback));
	}

	IEnumerator HideScreenAnimation (System.Action callback) {
		// This background fade is not stored in routine, so a later Hide cannot stop it. The
		// callback fires after about 0.8 seconds, before the roughly one-second fade finishes.
		StartCoroutine(HideBackground());

		yield return new WaitForSeconds(0.2f);

		if (staticAnimator != null) {
			staticAnimator.SetTrigger("Hide");
		}

		yield return new WaitForSeconds(0.6f);
		routine = null;
		callback();
	}

	IEnumerator HideBackground() {
		float progress = 0f;

		while (progress < 1f) {
			progress += Time.deltaTime * 1f;
			progress = Mathf.Clamp(progress, 0f, 1f);
			SetProgress(1 - progress);

			yield return null;
		}

		SetProgress(0.0f);
	}
}
