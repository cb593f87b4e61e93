/*
 * Adapts a generic tutorial event handler to GameObject pairs. When the base class enables or
 * disables a pair, the base logic runs first, then the pair's object is shown or hidden to match.
 */
using UnityEngine;

public class ActiveObjectHandler : TutorialEventHandler<GameObjectPair>
{

	override protected string UniversalKey()
	{
		return "ActivateObjects";
	}

	override protected void OnDisable()
	{
		base.OnDisable ();
	}
	override protected void OnEnable()
	{
		base.OnEnable ();
	}

	override protected void DisablePair(GameObjectPair pair)
	{
		base.DisablePair (pair);

		pair.obj.gameObject.SetActive (false);
	}
	override protected void EnablePair(GameObjectPair pair)
	{
		base.EnablePair (pair);

		pair.obj.gameObject.SetActive (true);
	}



}
