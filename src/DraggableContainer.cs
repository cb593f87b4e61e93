/*
 * Holds up to MaxCount draggables dropped onto its DropArea: Awake registers it as the area's drop
 * delegate, drops are accepted while items is below MaxCount, and each accepted draggable joins
 * items and is reparented under dragParent at zero position and unit scale.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.Touch;

[RequireComponent(typeof(DropArea))]
public class DraggableContainer : MonoBehaviour, IDropDelegate {
    [SerializeField]
    DropArea dropArea;

    [SerializeField]
    Transform dragParent;

    public int MaxCount;

	public List<Draggable> items;

    public virtual void Awake()
    {
        dropArea.dropDelegate = this;
    }

    public virtual bool AllowsDrops()
    {
        return items.Count < MaxCount;
    }

    public virtual bool ShouldAllowDrop(Draggable draggable)
    {
        return items.Count < MaxCount;
    }

    public virtual void DidDrop(Draggable draggable)
    {
        items.Add(draggable);

        draggable.transform.SetParent(dragParent);
        draggable.transform.localPosition = Vector3.zero;
        draggable.transform.localScale = Vector3.one;
    }

    public virtual void DidRemove(Draggable draggable)
    {
        items.Remove(draggable);
    }

    /// <summary>
    /// Empty hooks that subclasses can override.
    /// </summary>
    public virtual void OnDropAreaSelect()
    {

    }

    public virtual void OnDropAreaDeselect()
    {

    }

}
