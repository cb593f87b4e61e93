using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.Touch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs a day instantiates: customers and their figures, bubbles and thumbnails, the
/// mixing and serving cups, the tip and its coin, and the small popups.
/// </summary>
public static class GameDayPrefabs
{
	public static void Register()
	{
		Prefabs.Register("Game/Customer", () => Customer("Customer", false));
		Prefabs.Register("Game/Boss", () => Customer("Boss", true));
		foreach (string figure in new[] { "customer_elf", "customer_dwarf", "customer_boss", "customer_goblin" }) {
			string key = figure.Substring("customer_".Length);
			Prefabs.Register(figure, () => {
				GameObject go = Build.Prefab(figure);
				go.AddComponent<SkeletonAnimation>();
				go.AddComponent<CustomerSpineItem>().key = key;
				return go;
			});
		}
		Prefabs.Register("Game/OrderBubble", () => Bubble<OrderBubble>("OrderBubble"));
		Prefabs.Register("Game/BoosterBubble", () => Bubble<BoosterBubble>("BoosterBubble"));
		Prefabs.Register("Game/CupThumb", () => {
			GameObject go = Build.Prefab("CupThumb");
			DisplayCup cup = go.AddComponent<DisplayCup>();
			cup.spriteParent = Build.Child(go, "Sprites").transform;
			return Build.Done(go);
		});
		Prefabs.Register("Game/SnackThumb", () => {
			GameObject go = Build.Prefab("SnackThumb");
			go.AddComponent<SnackDisplay>();
			return Build.Done(go);
		});
		Prefabs.Register("Game/MixingCup", MixingCup);
		Prefabs.Register("Game/ServingCup", ServingCup);
		Prefabs.Register("Game/SpriteFill", () => {
			GameObject go = Build.Prefab("SpriteFill");
			go.AddComponent<SpriteRenderer>();
			return go;
		});
		Prefabs.Register("Game/Tip", Tip);
		Prefabs.Register("Game/CoinParticle", () => {
			GameObject go = Build.Prefab("CoinParticle");
			go.AddComponent<CoinParticle>();
			return Build.Done(go);
		});
		Prefabs.Register("Game/EventDrop", () => {
			GameObject go = Build.Prefab("EventDrop");
			EventDrop drop = go.AddComponent<EventDrop>();
			drop.button = go.AddComponent<GenericButton>();
			Build.Set(drop, "dropParticle", Prefabs.Get("Game/CoinParticle"));
			return Build.Done(go);
		});
		Prefabs.Register("Game/RefillText", () => {
			GameObject go = Build.Prefab("RefillText");
			go.AddComponent<Text>();
			return go;
		});
		Prefabs.Register("Game/Expense", () => {
			GameObject go = Build.Prefab("Expense");
			ExpenseSprite expense = go.AddComponent<ExpenseSprite>();
			Build.Set(expense, "text", go.AddComponent<Text>());
			return Build.Done(go);
		});
	}

	/// <summary>A prefab whose root is a RectTransform, as UI prefabs have.</summary>
	public static GameObject UIPrefab(string name)
	{
		return Prefabs.NewChild(Build.Prefab(name), name, true);
	}

	/// <summary>
	/// The walker that carries a customer: the figure, the drop area the player serves on, the
	/// three places of its serving cups below it, and where its bubbles and tip appear.
	/// </summary>
	static GameObject Customer(string name, bool boss)
	{
		GameObject go = Build.Prefab(name);
		GameDay.Touch(go, 1f, 1f);
		DropArea drop = go.AddComponent<DropArea>();
		CustomerWalker walker = go.AddComponent<CustomerWalker>();
		Customer customer = boss ? go.AddComponent<SpecialCustomer>() : go.AddComponent<Customer>();
		Build.Set(customer, "walker", walker);
		Build.Set(customer, "dropArea", drop);

		CustomerSprite figure = Build.Child(go, "Figure").AddComponent<CustomerSprite>();
		figure.customer = customer;
		customer.customerSprite = figure;

		GameObject cups = Build.Child(go, "Cups");
		customer.cupPositions = new[] { Build.Place(cups, "Cup1", -1f, -1.5f).transform, Build.Place(cups, "Cup2", 0f, -1.5f).transform, Build.Place(cups, "Cup3", 1f, -1.5f).transform };
		customer.tipPrefab = Prefabs.Get("Game/Tip");
		customer.eventDropPrefab = Prefabs.Get("Game/EventDrop");
		Build.Set(customer, "orderBubblePosition", Build.Place(go, "BubblePosition", 0f, 1.5f).transform);
		Build.Set(customer, "orderBubblePrefab", Prefabs.Get("Game/OrderBubble"));
		Build.Set(customer, "boosterBubblePrefab", Prefabs.Get("Game/BoosterBubble"));
		Build.Set(customer, "cupThumbPrefab", Prefabs.Get("Game/CupThumb"));
		Build.Set(customer, "snackThumbPrefab", Prefabs.Get("Game/SnackThumb"));
		if (boss) {
			Build.Set(customer, "orderBubbleExtraPrefab", Prefabs.Get("Game/OrderBubble"));
			Build.Set(customer, "orderBubbleLeftPosition", Build.Place(go, "LeftBubblePosition", -1f, 1.5f).transform);
			Build.Set(customer, "orderBubbleRightPosition", Build.Place(go, "RightBubblePosition", 1f, 1.5f).transform);
		}
		return Build.Done(go);
	}

	/// <summary>An order or booster bubble: its patience bar and the placer of its art.</summary>
	static GameObject Bubble<T>(string name) where T : MonoBehaviour
	{
		GameObject go = UIPrefab(name);
		T bubble = go.AddComponent<T>();
		Build.Set(bubble, "patienceBar", PatienceBar(go));
		Build.Set(bubble, "placer", go.AddComponent<ImageAssetPlacer>());
		return Build.Done(go);
	}

	static PatienceBarFill PatienceBar(GameObject bubble)
	{
		GameObject bar = Build.Child(bubble, "PatienceBar");
		PatienceBarFill fill = bar.AddComponent<PatienceBarFill>();
		Build.Set(fill, "image", bar.AddComponent<Image>());
		return fill;
	}

	/// <summary>A mixing cup from the tray: dragged to a dispenser to be filled, then to a customer.</summary>
	static GameObject MixingCup()
	{
		GameObject go = Build.Prefab("MixingCup");
		Cup cup = go.AddComponent<Cup>();
		cup.draggable = go.AddComponent<Draggable>();
		GameObject stream = Build.Child(go, "Stream");
		Build.Set(cup, "lineRenderer", stream.AddComponent<MeshRenderer>());
		stream.AddComponent<LineFillRenderer>();
		return Build.Done(go);
	}

	/// <summary>A customer's glass: it takes the poured cups and reports what it holds.</summary>
	static GameObject ServingCup()
	{
		GameObject go = Build.Prefab("ServingCup");
		go.AddComponent<BoxCollider2D>();
		DropArea drop = go.AddComponent<DropArea>();
		ServingCup cup = go.AddComponent<ServingCup>();
		Build.Set(cup, "dropArea", drop);
		Build.Set(cup, "bouncer", Build.Child(go, "Bouncer").AddComponent<JellyBouncer>());
		Build.Set(cup, "condimentAnimator", Build.Child(go, "Condiments").AddComponent<CondimentAnimator>());
		Build.Set(cup, "pourables", Build.Child(go, "Queue").AddComponent<CupWaitList>());
		cup.spriteFillPrefab = Prefabs.Get("Game/SpriteFill");
		Build.Set(cup, "selectAudio", new List<AudioClip> { (AudioClip)Placeholder.Make(typeof(AudioClip), "select") });
		return Build.Done(go);
	}

	/// <summary>The coins a paying customer leaves; a tap collects them.</summary>
	static GameObject Tip()
	{
		GameObject go = Build.Prefab("Tip");
		Tip tip = go.AddComponent<Tip>();
		tip.button = go.AddComponent<GenericButton>();
		Build.Set(tip, "tipParticle", Prefabs.Get("Game/CoinParticle"));
		return Build.Done(go);
	}
}
