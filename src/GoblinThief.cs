/*
 * Runs a goblin that sneaks toward a tip and, after stealDuration seconds and whenever canSteal
 * allows, plays a grab animation, marks the tip stolen, leaves manager.thieves and destroys
 * itself. A press on the goblin, or a press on the tip reported through TipWasPressed, starts
 * GoblinThiefLeave instead. That coroutine plays a hit animation, and only for a direct press
 * spawns hit and coin particles and reports the kick to the goblin manager, the game manager and
 * the tutorial. The goblinPressed flag is set by whichever path starts first, which makes StealTip
 * stop and blocks further button presses. SetTipToSteal and manager must be set before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bribedex;

public class GoblinThief : MonoBehaviour, IGenericButtonDelegate, ICoinParticleDelegate, ITipGoblinDelegate
{
	public GameObject tipParticle;
	public GenericButton button;
	public Spine.Unity.SkeletonAnimation goblinBodySkeleton;
	public Spine.Unity.SkeletonAnimation goblinHandSkeleton;

	public GameObject hitParticle;
	public Vector3 hitParticleLocation;

	private Tip tipToSteal;
	private bool goblinPressed;

	public GoblinManager manager;
	
	private float stealDuration = 5.0f;
	public bool canSteal = true;

	void Awake()
	{
		// Renderers stay hidden from Awake until Start, so the goblin is not drawn before its
		// animations are set up.
		goblinBodySkeleton.GetComponent<MeshRenderer>().enabled = false;
		goblinHandSkeleton.GetComponent<MeshRenderer>().enabled = false;
	}
	
	void Start () 
	{
		button.buttonDelegate = this;
		goblinBodySkeleton.GetComponent<MeshRenderer>().enabled = true;
		goblinHandSkeleton.GetComponent<MeshRenderer>().enabled = true;

		// Within a shared sorting layer the hand, at -70, draws in front of the body, at -90.
		goblinBodySkeleton.GetComponent<MeshRenderer>().sortingOrder = -90;
		goblinHandSkeleton.GetComponent<MeshRenderer>().sortingOrder = -70;

		// The hand is shown only when the grab starts.
		goblinHandSkeleton.gameObject.SetActive(false);

		StartCoroutine(StealTip());
	}
	
	IEnumerator StealTip()
	{
		tipToSteal.tipGoblinDelegate = this; 
		goblinBodySkeleton.state.SetAnimation(0, "sneak1", false);
		// The looping sneak2 is queued to follow the single play of sneak1.
		goblinBodySkeleton.state.AddAnimation(0, "sneak2", true, 0.0f);
		yield return new WaitForSeconds(stealDuration);

		// While canSteal is false the goblin stays past its time, polling once per frame.
		while(canSteal == false)
		{
			yield return null;
		}

		// A press during the waits has already started the leave path, so stealing stops here.
		if(goblinPressed)
		{
			yield break;
		}
		goblinPressed = true;

		goblinHandSkeleton.gameObject.SetActive(true);
		goblinBodySkeleton.state.SetAnimation(0, "get", false);
		goblinHandSkeleton.state.SetAnimation(0, "get", false);

		// The tip counts as stolen 0.12 s into the get animation, and the goblin stays another
		// 0.34 s, 0.46 s in all.
		yield return new WaitForSeconds(0.12f);
		tipToSteal.TipIsStolen();
		yield return new WaitForSeconds(0.34f);

		// Removal from the manager's list comes before the destroy, so the list keeps no destroyed
		// goblins.
		manager.thieves.Remove(this);
		Destroy(gameObject);
	}
	
	IEnumerator GoblinThiefLeave(bool pressed)
	{
		goblinPressed = true;
		
		goblinBodySkeleton.state.SetAnimation(0, "hit", false);
		
		if(pressed)
		{
			// The hit particle is a child of the goblin, so the destroy at the end of this
			// coroutine removes it too.
			GameObject hitParticleToInstantiate = Instantiate(hitParticle, transform);
			
			hitParticleToInstantiate.transform.position = transform.position;
			// Translate defaults to local space, so the offset follows the goblin's rotation and
			// scale.
			hitParticleToInstantiate.transform.Translate(hitParticleLocation);
		}
		
		yield return new WaitForSeconds(0.34f);
		
		if(pressed)
		{
			// The coin particle has no parent, so it outlives the goblin.
			GameObject tipParticleToInstantiate = Instantiate(tipParticle);
			tipParticleToInstantiate.transform.position = transform.position;
			
			CoinParticle coinParticle = tipParticleToInstantiate.GetComponent<CoinParticle>();
			coinParticle.SetValues(20.0f, 0.0f);
			coinParticle.controller = this;
			
			EventManager.Instance.TriggerEvent(new TipParticleSpawnEvent(tipParticleToInstantiate, transform.position));

			GameManager.Instance.GetGoblinManager().GoblinThiefKicked(tipToSteal);
			GameManager.Instance.GoblinThiefKicked();

			EventManager.Instance.TriggerEvent(new TutorialConditionEvent("GOBLIN_THIEF_KICKED"));
		}
		
		manager.thieves.Remove(this);
		Destroy(gameObject);
	}

	public void SetTipToSteal(Tip tip)
	{
		tipToSteal = tip;
	}

	#region GenericButtonDelegate
	public void DidPressButton(GenericButton button)
	{
		if(goblinPressed == false)
		{
			StartCoroutine(GoblinThiefLeave(true));
		}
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
	
	#region TipGoblinDelegate
	public void TipWasPressed()
	{
		// Unity's overloaded equality makes this false after destruction, so no coroutine starts
		// on a destroyed goblin.
		if(this != null)
		{
			StartCoroutine(GoblinThiefLeave(false));
		}
	}
	#endregion
}
