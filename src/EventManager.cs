/*
 * Keeps one multicast delegate per event type. Each typed listener is wrapped in an untyped
 * delegate that casts the event. delegateLookup maps each listener to its wrapper, which the
 * duplicate check and removal use to find it. TriggerEvent first removes every once-listener whose
 * wrapper is in that type's chain. It then invokes the chain it fetched before those removals, so
 * those listeners still receive this one event.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Routes each event to the listeners of its exact type. A listener is added once however often
/// it is added; a once-listener is removed after the first event it receives.
/// </summary>
public class EventManager : Bribedex.Singleton<EventManager>
{
	public delegate void EventDelegate<T>(T e) where T : GameEvent;
	private delegate void EventDelegate(GameEvent e);

	private Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();
	private Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();
	private HashSet<Delegate> onceListeners = new HashSet<Delegate>();

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		AddDelegate<T>(del);
	}

	public void AddListenerOnce<T>(EventDelegate<T> del) where T : GameEvent
	{
		if (AddDelegate<T>(del))
		{
			onceListeners.Add(del);
		}
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		// A listener that is not registered is ignored, so a second removal does nothing.
		if (delegateLookup.ContainsKey(del))
		{
			RemoveDelegate(del, typeof(T));
		}
	}

	public void TriggerEvent(GameEvent e)
	{
		EventDelegate del;
		if (!delegates.TryGetValue(e.GetType(), out del))
		{
			return;
		}

		if (onceListeners.Count > 0)
		{
			Delegate[] listeners = del.GetInvocationList();
			// The set is copied because RemoveDelegate changes onceListeners during this loop.
			foreach (Delegate d in new List<Delegate>(onceListeners))
			{
				if (Array.IndexOf(listeners, delegateLookup[d]) >= 0)
				{
					RemoveDelegate(d, e.GetType());
				}
			}
		}

		del.Invoke(e);
	}

	private bool AddDelegate<T>(EventDelegate<T> del) where T : GameEvent
	{
		if (delegateLookup.ContainsKey(del))
		{
			return false;
		}

		EventDelegate internalDelegate = (e) => del((T)e);
		delegateLookup[del] = internalDelegate;

		EventDelegate current;
		if (delegates.TryGetValue(typeof(T), out current))
		{
			delegates[typeof(T)] = current + internalDelegate;
		}
		else
		{
			delegates[typeof(T)] = internalDelegate;
		}
		return true;
	}

	private void RemoveDelegate(Delegate del, Type type)
	{
		EventDelegate internalDelegate = delegateLookup[del];
		// Delegate subtraction takes the wrapper out of the chain. A null result means no
		// listeners remain, so the type's entry is removed.
		EventDelegate current = delegates[type] - internalDelegate;
		if (current == null)
		{
			delegates.Remove(type);
		}
		else
		{
			delegates[type] = current;
		}
		delegateLookup.Remove(del);
		onceListeners.Remove(del);
	}
}
