/*
 * Tutorial handlers that lock or unlock UI controls per pair, built on TutorialEventHandler. The
 * scroll handler turns off both scroll axes and restores the player's original settings on enable.
 * The selectable handler toggles interactable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;

[Serializable]
public class ScrollPair : TutorialEventPair
{
	public ScrollRect obj;
	public bool horizontalEnabled;
	public bool verticalEnabled;
	/// <summary>
	/// Not serialized, so it starts false after load. It marks that the axis flags above hold the
	/// values saved before disabling.
	/// </summary>
	[NonSerialized] internal bool stateSaved;
}

public class TutorialScrollHandler : TutorialEventHandler<ScrollPair>
{
	protected override string UniversalKey()
	{
		return "ActivateScrollViews";
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
	}

	protected override void DisablePair (ScrollPair pair)
	{
		base.DisablePair (pair);

		if (pair.obj != null) {
			// The original axes are saved only on the first disable. Without this, a second
			// disable would overwrite them with the false values set below.
			if (!pair.stateSaved) {
				pair.verticalEnabled = pair.obj.vertical;
				pair.horizontalEnabled = pair.obj.horizontal;
				pair.stateSaved = true;
			}

			pair.obj.vertical = false;
			pair.obj.horizontal = false;
		}
	}

	protected override void EnablePair (ScrollPair pair)
	{
		base.EnablePair (pair);

		if (pair.obj != null) {
			// This restores the saved axes and clears the flag, so the next disable captures fresh
			// values.
			pair.obj.vertical = pair.verticalEnabled;
			pair.obj.horizontal = pair.horizontalEnabled;
			pair.stateSaved = false;
		}
	}
}

public class TutorialSelectableHandler : TutorialEventHandler<InteractablePair>
{
	protected override string UniversalKey()
	{
		return "ActivateInteractables";
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
	}

	protected override void DisablePair (InteractablePair pair)
	{
		base.DisablePair (pair);
		pair.obj.interactable = false;
	}

	protected override void EnablePair (InteractablePair pair)
	{
		base.EnablePair (pair);
		pair.obj.interactable = true;
	}
}
