/*
 * Runs a goblin that, once started, counts stealDuration seconds of frame time and then marks its
 * assigned snack stolen, unless it is pressed or the snack is dragged first. SetSnackToSteal must
 * be called before Start, because StealSnack immediately registers this goblin as the snack's
 * delegate. Pressing the goblin spawns a coin particle at its position, announces it through
 * EventManager and destroys the goblin, which also stops the pending coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bribedex;

public class GoblinSnackThief : MonoBehaviour, IGenericButtonDelegate, ICoinParticleDelegate, ISnackGoblinDelegate
{
	public GameObject tipParticle;
	public GenericButton button;

	private Snack snackToSteal;
	private bool goblinPressed;
	private float stealDuration = 5.0f;

	void Start () 
	{
		button.buttonDelegate = this;

		StartCoroutine(StealSnack());
	}

	IEnumerator StealSnack()
	{
		snackToSteal.snackGoblinDelegate = this;

		float timeElapsed = 0.0f;
		// Elapsed time grows by Time.deltaTime each frame, so at 60 fps the 5 second wait lasts
		// about 300 frames.
		while(timeElapsed < stealDuration)
		{			
			timeElapsed += Time.deltaTime;
			yield return null;
		}

		snackToSteal.SnackIsStolen();
	}

	public void GoblinSnackThiefPressed()
	{
		// The flag stops repeat presses from spawning more than one coin particle before the
		// destroy takes effect.
		if (goblinPressed == false)
		{
			goblinPressed = true;

			GameObject tipParticleToInstantiate = Instantiate(tipParticle);
			tipParticleToInstantiate.transform.position = transform.position;

			CoinParticle coinParticle = tipParticleToInstantiate.GetComponent<CoinParticle>();
			coinParticle.SetValues(20.0f, 0.0f);
			coinParticle.controller = this;

			EventManager.Instance.TriggerEvent(new TipParticleSpawnEvent(tipParticleToInstantiate, transform.position));

			Destroy(gameObject);
		}
	}

	public void SetSnackToSteal(Snack snack)
	{
		snackToSteal = snack;
	}

	#region GenericButtonDelegate
	public void DidPressButton(GenericButton button)
	{
		GoblinSnackThiefPressed();
	}

	public void OnHighlightButton(GenericButton button)
	{
		
	}
	public void OnUnhighlightButton(GenericButton button)
	{

	}
	#endregion

	#region CoinParticleDelegate
	public void ParticleGone()
	{
		
	}
	#endregion

	#region SnackGoblinDelegate
	public void SnackIsDragged()
	{
		// Unity's overloaded equality makes this false once the object is destroyed, so a late
		// callback does nothing.
		if(this != null)
		{
			Destroy(gameObject);
		}

	}
	#endregion
}
