/*
 * Holds cups dropped onto a table in a fixed list of slot transforms. The drop area calls back
 * into it: a drop is allowed only for a filled cup while a slot is free, the cup is parented to
 * the first free slot, and removal frees the slot that is the cup's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;

public class WorkArea : MonoBehaviour, IDropDelegate {

	[SerializeField] private DropArea dropArea;
	[SerializeField] private List<Transform> freePositions;

	/// <summary>
	/// One flag per slot, matched to freePositions by index and sized once in Awake.
	/// </summary>
	private List<bool> isOccupied;

	// Use this for initialization
	void Awake () {
		dropArea.dropDelegate = this;
		isOccupied = new List<bool>();
		for (int i = 0; i < freePositions.Count; i++)
		{
			isOccupied.Add(false);
		}
	}

	public bool ShouldAllowDrop (Draggable draggable)
	{
		Cup cup = draggable.GetComponent<Cup>();
		if (cup.FillData == null)
		{
			return false;
		}
		foreach (bool occupied in isOccupied)
		{
			if (!occupied)
			{
				return true;
			}
		}
		return false;		
	}

	public void DidDrop (Draggable draggable)
	{
		int nextAvailableIndex = GetNextAvailableIndex();
		// A value of -1 means every slot is taken, and the drop is then ignored.
		if (nextAvailableIndex != -1)
		{
			Transform nextTransform = freePositions[nextAvailableIndex];
			isOccupied[nextAvailableIndex] = true;
			draggable.transform.SetParent(nextTransform);
			draggable.transform.localPosition = Vector3.zero;
		}
	}

	public void DidRemove(Draggable draggable)
	{ 
		// The cup's parent is its slot, so the slot's index in freePositions is the flag to clear.
		int dragableIndex = freePositions.IndexOf(draggable.transform.parent);
		isOccupied[dragableIndex] = false;		
	}

	void IDropDelegate.OnDropAreaSelect() {}
	void IDropDelegate.OnDropAreaDeselect() {}

	public int GetNextAvailableIndex()
	{
		for (int i = 0; i < isOccupied.Count; i++)
		{
			if (!isOccupied[i])
			{
				return (i);
			}
		}

		return -1;
	}

	public Coroutine ClearTable()
	{
		return StartCoroutine(PopRoutine());
	}

	/// <summary>
	/// Destroys the cups under this object one at a time, one second apart; the coroutine from
	/// ClearTable ends after the last wait.
	/// </summary>
	private IEnumerator PopRoutine()
	{
		Cup[] cups = GetComponentsInChildren<Cup>();
		
		if (cups.Length > 0)
		{					
			foreach (Cup cup in cups)
			{
				Destroy(cup.gameObject);
				yield return new WaitForSeconds(1f);
			}
		}
	}
}
