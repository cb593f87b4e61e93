using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the touch screen as lines: wait S, press Type Method [arg], tap Name, drag Name Target,
/// back, screen, quit; and the developer shortcut scene Name.
/// </summary>
public class Driver
{
	readonly TextWriter output;

	public Driver(TextWriter output)
	{
		this.output = output;
	}

	public bool Quit { get { return PlayerLoop.QuitRequested; } }

	/// <summary>Starts the program from its first scene.</summary>
	public void Launch()
	{
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.Load(Scenes.First);
		PlayerLoop.RunFrame();
	}

	public void Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		switch (words[0]) {
			case "wait":
				PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "press":
				Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				break;
			case "tap":
				Tap(words[1]);
				break;
			case "drag":
				Drag(words[1], words[2]);
				break;
			case "scene":
				PPFrameManager.Instance.NavigateToScene(words[1]);
				PlayerLoop.RunFrame();
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				PlayerLoop.RunFrame();
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				output.WriteLine("Unknown input: " + line);
				break;
		}
	}

	/// <summary>Presses the active button whose listener calls Type.Method (with arg).</summary>
	void Press(string type, string method, string arg)
	{
		Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.onClick.persistentCalls.Any(
			c => c.target != null && c.target.GetType().Name == type && c.methodName == method && (arg == null || c.argument == arg)));
		if (button == null) {
			output.WriteLine("No button for " + type + "." + method + (arg == null ? "" : " " + arg));
			return;
		}
		button.Press();
		PlayerLoop.RunFrame();
	}

	void Tap(string name)
	{
		GameObject target = Find(name);
		if (target == null) {
			return;
		}
		Pointer.Down(target);
		PlayerLoop.RunFrame();
		Pointer.Up(true);
		PlayerLoop.RunFrame();
	}

	void Drag(string name, string targetName)
	{
		GameObject dragged = Find(name);
		GameObject target = Find(targetName);
		if (dragged != null && target != null) {
			Drag(dragged, target);
		}
	}

	/// <summary>Touches the object, moves to the target in five frames and lets go.</summary>
	public void Drag(GameObject dragged, GameObject target)
	{
		Vector3 start = dragged.transform.position;
		Vector3 end = target.transform.position;
		Pointer.Down(dragged);
		PlayerLoop.RunFrame();
		for (int i = 1; i <= 5; i++) {
			Pointer.Drag(Vector3.Lerp(start, end, i / 5f));
			PlayerLoop.RunFrame();
		}
		Pointer.Up(false);
		PlayerLoop.RunFrame();
	}

	/// <summary>The object at the path; a segment Name#N is the Nth active object of that name at its place.</summary>
	GameObject Find(string name)
	{
		GameObject found = name.Contains('#') ? FindNumbered(name.Split('/')) : GameObject.Find(name);
		if (found == null) {
			output.WriteLine("Nothing named " + name + " on screen");
		}
		return found;
	}

	static GameObject FindNumbered(string[] segments)
	{
		IEnumerable<Transform> place = segments.Length == 1 ? UnityEngine.Object.FindObjectsOfType<Transform>() : Children(null);
		Transform found = null;
		foreach (string[] segment in segments.Select(s => s.Split('#'))) {
			IEnumerable<Transform> named = place.Where(t => t.name == segment[0]);
			found = segment.Length == 1 ? named.FirstOrDefault() : named.Where(t => t.gameObject.activeInHierarchy).ElementAtOrDefault(int.Parse(segment[1]) - 1);
			if (found == null) {
				return null;
			}
			place = Children(found);
		}
		return found.gameObject;
	}

	/// <summary>The active scene objects at the top, or a transform's children, as the scene holds them.</summary>
	static IEnumerable<Transform> Children(Transform parent)
	{
		return parent == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) : parent.Cast<Transform>();
	}

	/// <summary>The path that reaches the object: a name stands plain where it is the first of its name at its place, else as Name#N.</summary>
	static string PathTo(Transform transform)
	{
		List<Transform> named = Children(transform.parent).Where(t => t.name == transform.name).ToList();
		string segment = named[0] == transform ? transform.name : transform.name + "#" + (named.Where(t => t.gameObject.activeInHierarchy).ToList().IndexOf(transform) + 1);
		return transform.parent == null ? segment : PathTo(transform.parent) + "/" + segment;
	}

	/// <summary>Prints the frame stack (top first) and the texts of the active Text components.</summary>
	void Screen()
	{
		PPFrameManager frames = PPFrameManager.Instance;
		output.WriteLine("== scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		if (frames != null) {
			if (frames.IsLoading) {
				output.WriteLine("loading screen");
			}
			for (int i = 0; i < frames.FrameCount(); i++) {
				Frame frame = frames.FrameFromTop(i);
				output.WriteLine("frame " + frame.Identifier + (string.IsNullOrEmpty(frame.subId) ? "" : " " + frame.subId) + " " + frame.state);
			}
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
			if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text)) {
				output.WriteLine("text " + text.name + ": " + text.text);
			}
		}
		foreach (Customer customer in UnityEngine.Object.FindObjectsOfType<Customer>()) {
			string order = Order(customer);
			if (order != null) {
				output.WriteLine("order " + PathTo(customer.transform) + ": " + order);
			}
		}
		output.WriteLine("==");
	}

	/// <summary>The fill colours by their bit, as the start names the dispensers that pour them.</summary>
	static readonly string[] Colours = { "Red", "Yellow" };

	/// <summary>
	/// What a customer's bubbles show, or null while none is up: each drink's size, fills (layers
	/// split by /) with its add-ons and runes, each snack with its add-ons, the booster and its price
	/// once its bubble is up, and "hidden" while a goblin's order is covered.
	/// </summary>
	public static string Order(Customer customer)
	{
		const System.Reflection.BindingFlags Own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		var items = new List<string>();
		foreach (Type type in new[] { typeof(Customer), customer.GetType() }.Distinct()) {
			foreach (object field in type.GetFields(Own).Select(f => f.GetValue(customer))) {
				if (field is BoosterBubble booster && booster != null && booster.IsActive()) {
					items.Add("booster " + booster.boosterSprite.sprite?.name + " for " + booster.price.text);
				}
				if (!(field is OrderBubble bubble) || bubble == null || bubble.transform.localScale.x == 0f) {
					continue;
				}
				if (bubble.transform.Find("orderHider").gameObject.activeSelf) {
					items.Add("hidden");
					continue;
				}
				foreach (DisplayCup cup in bubble.GetComponentsInChildren<DisplayCup>()) {
					CupData drink = ((DrinkOrderData)typeof(DisplayCup).GetField("orderData", Own).GetValue(cup)).Data;
					string fills = string.Join("/", drink.fills.Select(fill => string.Join("-", Colours.Where((colour, bit) => (fill.FillValue >> bit & 1) == 1))));
					items.Add(string.Join(" + ", new[] { "drink " + drink.cupSize + " " + fills }.Concat(drink.addOns.Select(a => a.key)).Concat(drink.runes.Select(r => r.Key))));
				}
				foreach (SnackDisplay snack in bubble.GetComponentsInChildren<SnackDisplay>()) {
					SnackData data = ((SnackOrderData)typeof(SnackDisplay).GetField("orderData", Own).GetValue(snack)).Data;
					items.Add(string.Join(" + ", new[] { "snack " + data.key }.Concat(data.addOns.Select(a => a.key))));
				}
			}
		}
		return items.Count == 0 ? null : string.Join(", ", items);
	}
}
