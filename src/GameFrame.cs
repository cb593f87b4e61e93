/*
 * Game-screen frame that, each time it shows, swaps in its image assets and starts the time
 * panel's show animation over the frame's own show duration. It also flies tip and egg particles
 * toward the coin and egg panels when their spawn events arrive. Listeners are added on enable and
 * removed on disable, and removal is skipped once the event manager instance is gone. When the app
 * goes to the background outside the tutorial, it opens the pause frame unless that frame is
 * already current.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.UI;
using Lanretor.AssetLoader;

public class GameFrame : MovingFrame {

	[SerializeField]
	TimePanel timePanel;

	[SerializeField]
	List<ImageAssetPlacer> placers;

	public RectTransform coinPanelTransform;
	public RectTransform eggPanelTransform;

	/// <summary>
	/// Called from WillShow before the base show, so every placer has replaced its assets before
	/// the frame appears.
	/// </summary>
	void Initialize() {
		foreach (ImageAssetPlacer placer in placers) {
			placer.ReplaceAssets();
		}
	}

	protected override void WillShow() {
		Initialize();
		timePanel.ShowRoutine(0f, showDuration);

		base.WillShow();
	}

	#region Events

	void OnEnable() {
		Bribedex.Singleton<EventManager>.Instance.AddListener<TipParticleSpawnEvent>(TipParticleDidSpawn);
		Bribedex.Singleton<EventManager>.Instance.AddListener<EggParticleSpawnEvent>(EggParticleDidSpawn);
	}

	void OnDisable() {
		if (Bribedex.Singleton<EventManager>.Instance != null) {
			Bribedex.Singleton<EventManager>.Instance.RemoveListener<TipParticleSpawnEvent>(TipParticleDidSpawn);
			Bribedex.Singleton<EventManager>.Instance.RemoveListener<EggParticleSpawnEvent>(EggParticleDidSpawn);
		}
	}

	public void DidPause() {
		// The flag is cleared before ShowPause runs, so it is already in effect when the pause
		// frame is shown.
		PPFrameManager.Instance.CurrentFrame.shouldHide = false;
		PPFrameManager.Instance.ShowPause();
	}

	public void TipParticleDidSpawn(TipParticleSpawnEvent spawnEvent) {
		GameObject particle = spawnEvent.particle;
		// TransformPoint(Vector3.zero) gives the panel pivot in world space; the particle animates
		// from where it spawned to that point over 1 second.
		Vector3 endPosition = coinPanelTransform.TransformPoint(Vector3.zero);

		CoinParticle coinParticle = particle.GetComponent<CoinParticle>();
		coinParticle.AnimateTo(particle.transform.position, endPosition, 1f);
	}

	/// <summary>
	/// Takes the same path as the tip handler but aims at the egg panel, and it also expects a
	/// CoinParticle component on the spawned object.
	/// </summary>
	public void EggParticleDidSpawn(EggParticleSpawnEvent spawnEvent)
	{
		GameObject particle = spawnEvent.particle;
		Vector3 endPosition = eggPanelTransform.TransformPoint(Vector3.zero);

		CoinParticle coinParticle = particle.GetComponent<CoinParticle>();
		coinParticle.AnimateTo(particle.transform.position, endPosition, 1f);
	}

	#endregion

	void OnApplicationPause(bool pauseStatus) {
		// Pauses only on the background call (pauseStatus true), only with no tutorial, and only
		// when a current frame exists that isn't "PAUSEFRAME", so repeated calls don't stack pause
		// frames.
		if (pauseStatus == true && !Bribedex.Singleton<GameManager>.Instance.hasTutorial && PPFrameManager.Instance.CurrentFrame != null &&
			PPFrameManager.Instance.CurrentFrame.Identifier != "PAUSEFRAME") {

			DidPause();
		}
	}
}
