/*
 * Drives one tip pickup. SetValue fills in the amounts and picks the earning and tip animations,
 * and a button press turns the tip into a coin particle and destroys this object. The particle
 * reports back through ParticleGone, which, like a stolen tip, tells the controller the tip was
 * accepted. A press also notifies an optional easter-egg sibling and an optional goblin delegate.
 */
using UnityEngine;

public class Tip : MonoBehaviour, IGenericButtonDelegate, ICoinParticleDelegate
{
	public ITipDelegate controller;
	public ITipGoblinDelegate tipGoblinDelegate;
	private float earnings;
	private float tip;
	private bool tipCreated = false;

	[SerializeField]
	private GameObject tipParticle;
	public GameObject[] extraCoinSprites;
	public GameObject[] coinSprites;

	[SerializeField]
	private Animator earningAnimator;
	[SerializeField]
	private Animator tipAnimator;

	[SerializeField]
	private System.Collections.Generic.List<Lanretor.AssetLoader.SpriteAssetPlacer> placers;

	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioClip placeTipClip;

	public GenericButton button;
	public EventDrop easterEggSibling;

	void Awake()
	{
		// Registers for button callbacks; DidPressButton routes to TipPressed.
		this.button.buttonDelegate = this;
	}

	public void CreateTip()
	{
		// tipCreated makes this run once, so repeated presses spawn only one particle.
		if (this.tipCreated == false) {
			this.tipCreated = true;

			this.StopAllCoroutines ();
			GameObject newParticle = (GameObject)Instantiate (this.tipParticle);
			newParticle.transform.position = this.transform.position;
			

			var particle = newParticle.GetComponent<CoinParticle> ();
			particle.SetValues (this.earnings, this.tip);
			particle.controller = this;
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent (new TipParticleSpawnEvent(newParticle, this.transform.position));
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent (new TutorialConditionEvent ("TIP_COLLECTED"));
			// Unity defers Destroy to the end of the frame, so TipPressed still goes on to the
			// sibling and delegate calls after this.
			GameObject.Destroy(this.gameObject);
		}
	}

	public void TipPressed()
	{
		this.CreateTip ();

		if (this.easterEggSibling != null) {
			if (this.easterEggSibling.IsEasterEggPressed () == false) {
				this.easterEggSibling.EasterEggPressed ();
			}
		}

		if (this.tipGoblinDelegate != null) {
			this.tipGoblinDelegate.TipWasPressed ();
		}
	}

	public bool IsTipPressed()
	{
		return this.tipCreated;
	}
	/// <summary>
	/// Notifies the controller directly and removes the tip without spawning a particle.
	/// </summary>
	public void TipIsStolen()
	{
		this.controller.AcceptedTip ();
		GameObject.Destroy (this.gameObject);
	}

	public void DidPressButton(GenericButton button)
	{
		this.TipPressed ();
	}
	public void OnHighlightButton(GenericButton button)
	{

	}
	public void OnUnhighlightButton(GenericButton button)
	{

	}

	public void SetValue(float payment, float tip, int tipLevel)
	{
		foreach (var placer in this.placers) {
			placer.ReplaceAssets (null);
		}
		this.earnings = payment;
		// The tip is a fraction of payment rounded up, e.g. payment 120 with tip 0.15 gives 18.
		this.tip = Mathf.Ceil (tip * payment);

		// Earning tiers are below 50, below 200, and 200 or more.
		if (payment < 50) {
			this.earningAnimator.SetTrigger ("Earn_Lvl1");
		} else if (payment < 200) {
			this.earningAnimator.SetTrigger ("Earn_Lvl2");
		} else {
			this.earningAnimator.SetTrigger ("Earn_Lvl3");
		}

		// Shifts the level down by two, clamped at zero: tipLevel 5 plays Tip_Lvl3, 4 plays
		// Tip_Lvl2 and 3 plays Tip_Lvl1; 2 or less, or 6 or more, plays Tip_None.
		switch (Mathf.Max(tipLevel - 2,0)) {
		case 3:
			this.tipAnimator.SetTrigger ("Tip_Lvl3");
			break;
		case 2:
			this.tipAnimator.SetTrigger ("Tip_Lvl2");
			break;
		case 1:
			this.tipAnimator.SetTrigger ("Tip_Lvl1");
			break;
		default:
			this.tipAnimator.SetTrigger ("Tip_None");
			break;
		}


		this.audioSource.clip = this.placeTipClip;
		AudioManager.PlaySFX (this.audioSource);
	}

	public void ParticleGone()
	{
		this.controller.AcceptedTip ();
	}
}
