using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorials: the TutorialManager the Map and Game scenes hold, its collection from
/// src/Resources/Tutorials and the action prefabs. As an asset file links them, each tutorial's
/// data is Tutorials/&lt;tutorialKey&gt;, and each action's prefab is Tutorial/&lt;action key&gt;
/// where one is registered (TextBubble, Gnome, ...), else the plain action whose key only the
/// game's listeners read.
/// </summary>
public static class Tutorials
{
	public static void Register()
	{
		Prefabs.Register("Tutorial/Action", () => Build.Done(Action<TutorialAction>("Action", false)));
		Prefabs.Register("Tutorial/TextBubble", () => {
			GameObject go = Action<TextBubbleAction>("TextBubble", true);
			TextBubbleAction bubble = go.GetComponent<TextBubbleAction>();
			bubble.primaryText = Build.Text(go, "TutorialText");
			bubble.secondaryText = Build.Text(go, "TutorialSubText");
			return Build.Done(go);
		});
		Prefabs.Register("Tutorial/Gnome", () => {
			GameObject go = Action<TutorialGnomeAction>("Gnome", false);
			go.GetComponent<TutorialGnomeAction>().gnome = Build.Child(go, "Gnome").AddComponent<Gnome>();
			return Build.Done(go);
		});
		Prefabs.Register("Tutorial/Sprite", () => {
			GameObject go = Build.Prefab("Sprite");
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<TutorialSpriteAction>();
			return Build.Done(go);
		});
		Prefabs.Register("Tutorial/CircleCutout", () => {
			GameObject go = Action<TutorialCircleCutoutAction>("CircleCutout", true);
			go.GetComponent<TutorialCircleCutoutAction>().image = Cutout(go);
			return Build.Done(go);
		});
		Prefabs.Register("Tutorial/SquareCutout", () => {
			GameObject go = Action<TutorialSquareCutoutAction>("SquareCutout", true);
			go.GetComponent<TutorialSquareCutoutAction>().image = Cutout(go);
			return Build.Done(go);
		});
	}

	static GameObject Action<T>(string name, bool ui) where T : TutorialAction
	{
		GameObject go = Prefabs.NewAsset(name, ui);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>The overlay's image, with a material of its own for the hole it cuts.</summary>
	static Image Cutout(GameObject go)
	{
		Image image = go.AddComponent<Image>();
		image.material = (Material)Placeholder.Make(typeof(Material), "Cutout");
		return image;
	}

	/// <summary>A TutorialManager in the scene being built: its canvas, its tap collider, the
	/// tutorials and the saver of SaveParameterValue actions.</summary>
	public static TutorialManager Place()
	{
		GameObject go = new GameObject("TutorialManager", typeof(RectTransform));
		go.AddComponent<Canvas>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<TutorialSaver>();
		TutorialManager manager = go.AddComponent<TutorialManager>();
		Build.Set(manager, "collection", Collection());
		Build.Set(manager, "eventCollection", ScriptableObject.CreateInstance<TutorialEventCollection>());
		Build.Done(go);
		return manager;
	}

	static TutorialCollection Collection()
	{
		TutorialCollection collection = Resources.Load<TutorialCollection>("Tutorials/TutorialCollection");
		FieldInfo list = typeof(TutorialList<TutorialInstanceCondition>).GetField("tutorials", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (TutorialInstanceCondition tutorial in (List<TutorialInstanceCondition>)list.GetValue(collection)) {
			tutorial.data = Resources.Load<TutorialData>("Tutorials/" + tutorial.tutorialKey);
			foreach (TutorialState state in tutorial.data.states) {
				foreach (TutorialActionData action in state.actionData) {
					action.prefab = Prefabs.Get(Prefabs.Has("Tutorial/" + action.key) ? "Tutorial/" + action.key : "Tutorial/Action");
				}
			}
		}
		return collection;
	}
}
