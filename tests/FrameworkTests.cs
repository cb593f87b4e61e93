/*
 * Exercises the frame stack and the event manager inside this process. Each test resets the engine
 * through NewEventManager and builds frames as canvas objects with an identifier. It then drives
 * the frame manager and advances the player loop half a second after each step, so transitions
 * settle before states are asserted.
 */
using System.Collections.Generic;
using Lanretor.Events;
using Lanretor.UI;
using UnityEngine;
using Xunit;

/// <summary>The frame stack and the event manager, through the project's own classes.</summary>
public class FrameworkTests
{
	/// <summary>
	/// LoudPing derives from Ping, and the last trigger shows that a Ping listener is not called
	/// for the subclass event.
	/// </summary>
	class Ping : GameEvent {}
	class LoudPing : Ping {}

	/// <summary>
	/// Resets the engine first, so the test starts from a clean engine and data folder; the frame
	/// tests create this before their frame manager.
	/// </summary>
	static EventManager NewEventManager()
	{
		Harness.ResetEngine();
		return new GameObject("Events").AddComponent<EventManager>();
	}

	/// <summary>
	/// The identifier is written through Build.Set into the field named id, which PopToIdentifier
	/// later matches on.
	/// </summary>
	static Frame NewFrame(string id)
	{
		var go = new GameObject(id);
		go.AddComponent<Canvas>();
		return Build.Set(go.AddComponent<Frame>(), "id", id);
	}

	[Fact]
	public void FrameStackShowsHidesAndPops()
	{
		NewEventManager();
		var manager = new GameObject("Frames").AddComponent<FrameManager>();
		Frame a = NewFrame("A"), b = NewFrame("B"), c = NewFrame("C");

		manager.Show(a);
		manager.Show(b);
		PlayerLoop.Run(0.5f);
		Assert.Equal(Frame.FrameState.Hidden, a.state);
		Assert.Equal(Frame.FrameState.Shown, b.state);
		Assert.Same(b, manager.FrameFromTop(0));
		Assert.Same(a, manager.FrameFromTop(1));
		Assert.Null(manager.FrameFromTop(2));

		// Showing on top leaves the frame below shown, unlike Show, which hid a.
		manager.ShowOnTop(c);
		PlayerLoop.Run(0.5f);
		Assert.Equal(Frame.FrameState.Shown, b.state);
		Assert.Equal(3, manager.FrameCount());

		// Unity's == reports a destroyed object as null, so these checks mean the popped frame was
		// destroyed, not merely hidden.
		manager.HideCurrent();
		PlayerLoop.Run(0.5f);
		Assert.True(c == null);
		Assert.Same(b, manager.CurrentFrame);

		manager.PopToIdentifier("A");
		PlayerLoop.Run(0.5f);
		Assert.True(b == null);
		Assert.Same(a, manager.CurrentFrame);
		Assert.Equal(Frame.FrameState.Shown, a.state);

		// An identifier that no frame has pops the whole stack, destroying the last frame too.
		manager.PopToIdentifier("missing");
		PlayerLoop.Run(0.5f);
		Assert.Equal(0, manager.FrameCount());
		Assert.True(a == null);
	}

	[Fact]
	public void HideAllEmptiesTheStack()
	{
		NewEventManager();
		var manager = new GameObject("Frames").AddComponent<FrameManager>();
		manager.Show(NewFrame("A"));
		manager.ShowOnTop(NewFrame("B"));
		manager.HideAll(false);
		PlayerLoop.Run(0.5f);
		Assert.Equal(0, manager.FrameCount());
		Assert.Null(manager.CurrentFrame);
		Assert.Empty(Object.FindObjectsOfType<Frame>());
	}

	[Fact]
	public void EventListenersAreAddedOnceAndRemoved()
	{
		EventManager events = NewEventManager();
		var heard = new List<string>();
		EventManager.EventDelegate<Ping> twice = e => heard.Add("twice");
		EventManager.EventDelegate<Ping> removed = e => heard.Add("removed");
		events.AddListener(twice);
		// Added twice, the same delegate is still heard once per trigger, as the expected list
		// shows.
		events.AddListener(twice);
		events.AddListener(removed);
		events.RemoveListener(removed);
		events.AddListenerOnce<Ping>(e => heard.Add("once"));

		events.TriggerEvent(new Ping());
		events.TriggerEvent(new Ping());
		events.TriggerEvent(new LoudPing());

		Assert.Equal(new[] { "twice", "once", "twice" }, heard);
	}
}
