using System.Collections.Generic;
using System.Reflection;
using Lanretor.Touch;
using UnityEngine;

/// <summary>
/// The venue's stock in the Game scene: the grill and its snack maker, the condiment jar and
/// garnish sack, the booster bag and the rune slot, and what the player drags out of them.
/// </summary>
public static class GameDayStock
{
	public static void Register()
	{
		Prefabs.Register("Game/Snack", Snack);
		Prefabs.Register("Game/AddOn", () => Dragged<AddOn>("AddOn"));
		Prefabs.Register("Game/Booster", () => Dragged<Booster>("Booster"));
		Prefabs.Register("Game/Rune", () => Dragged<Rune>("Rune"));
		Prefabs.Register("Game/RuneSpawner", RuneSpawner);
		Prefabs.Register("Game/FireRuneEffect", () => {
			GameObject go = Build.Prefab("FireRuneEffect");
			FlameEffect effect = go.AddComponent<FlameEffect>();
			effect.particleSystems = new List<ParticleSystem> { Build.Particles(go, "Flames") };
			Build.Set(effect, "startEffect", Build.Particles(go, "Start"));
			Build.Set(effect, "burst", Build.Particles(go, "Burst"));
			return Build.Done(go);
		});
		Prefabs.Register("Game/RuneSpawnerEffect", () => {
			GameObject go = Build.Prefab("RuneSpawnerEffect");
			go.AddComponent<ParticleSystemRenderer>();
			go.AddComponent<ParticleSystem>();
			Build.Particles(go, "Sparks").gameObject.tag = "ClearParticles";
			return go;
		});
	}

	/// <summary>What a maker hands the player to drag: a sprite that follows the pointer.</summary>
	static GameObject Dragged<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Build.Prefab(name);
		go.AddComponent<Draggable>();
		go.AddComponent<T>();
		return Build.Done(go);
	}

	/// <summary>A snack on the grill: it cooks, takes snack add-ons dropped on it and is dragged to a customer.</summary>
	static GameObject Snack()
	{
		GameObject go = Build.Prefab("Snack");
		GameDay.Touch(go, 0.6f, 0.6f);
		DropArea drop = go.AddComponent<DropArea>();
		go.AddComponent<Draggable>().category = "snacks";
		Snack snack = go.AddComponent<Snack>();
		Build.Set(snack, "dropArea", drop);
		Build.Set(snack, "bouncer", Build.Child(go, "Bouncer").AddComponent<JellyBouncer>());
		Build.Set(snack, "smokeParticle", Build.Particles(go, "Smoke"));
		Build.Set(snack, "sparkParticle", Build.Particles(go, "Sparks"));
		return Build.Done(go);
	}

	static GameObject RuneSpawner()
	{
		GameObject go = Build.Prefab("RuneSpawner");
		GameDay.Touch(go, 1f, 1f);
		RuneSpawner spawner = go.AddComponent<RuneSpawner>();
		spawner.runePrefab = Prefabs.Get("Game/Rune");
		spawner.category = "runes";
		return Build.Done(go);
	}

	/// <summary>Sets the art and sound objects the venue's runes show, which their data cannot hold.</summary>
	public static void RuneEffects(RuneAssets runes, CupList cups)
	{
		RuneDetail fire = runes.RuneDetailForKey("FIRE_RUNE");
		fire.spawnerEffect = Prefabs.Get("Game/RuneSpawnerEffect");
		fire.spriteEffect = Prefabs.Get("Game/FireRuneEffect");
		fire.dragAudio = (AudioClip)Placeholder.Make(typeof(AudioClip), "rune_drag");
		fire.dropAudio = (AudioClip)Placeholder.Make(typeof(AudioClip), "rune_drop");
		var details = (List<CupDetail>)typeof(CupList).GetField("cupDetails", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cups);
		foreach (CupDetail detail in details) {
			detail.runeParticles = new List<GameObject> { Prefabs.Get("Game/FireRuneEffect") };
		}
	}

	/// <summary>
	/// The grill's snack maker: a tap on it cooks a snack in its first free slot, over a coal.
	/// </summary>
	public static SnackMaker[] SnackMakers(GameObject grill)
	{
		GameObject go = Build.Place(grill, "SnackMaker1", 0f, 0f);
		GameDay.Touch(go, 2f, 1f);
		SnackMaker maker = go.AddComponent<SnackMaker>();
		maker.dropArea = go.AddComponent<DropArea>();
		Build.Set(maker, "button", go.AddComponent<GenericButton>());
		maker.snackPrefab = Prefabs.Get("Game/Snack");
		maker.dropPoints = new List<Transform>();
		maker.coals = new List<Coal>();
		for (int i = 1; i <= 2; i++) {
			maker.dropPoints.Add(Build.Place(go, "Slot" + i, i == 1 ? -0.5f : 0.5f, 0f).transform);
			maker.coals.Add(Build.Child(go, "Coal" + i).AddComponent<Coal>());
		}
		Build.Done(go);
		return new[] { maker };
	}

	/// <summary>The condiment jar and the garnish sack the player drags add-ons out of.</summary>
	public static void AddOnMakers(AddOnManager manager)
	{
		Build.Set(manager, "condimentMakers", new[] { AddOnMaker("CondimentJar1", -1f) });
		Build.Set(manager, "garnishMakers", new[] { AddOnMaker("GarnishSack1", 4f) });
	}

	static AddOnMaker AddOnMaker(string name, float x)
	{
		GameObject go = Build.Place(null, name, x, -3f);
		AddOnMaker maker = go.AddComponent<AddOnMaker>();
		Build.Set(maker, "touchArea", GameDay.Touch(go, 1f, 1f));
		maker.addOnPrefab = Prefabs.Get("Game/AddOn");
		maker.category = "addons";
		Build.Done(go);
		return maker;
	}

	/// <summary>The bag of gems the player gives boosters from.</summary>
	public static BoosterMaker[] BoosterMakers()
	{
		GameObject go = Build.Place(null, "BoosterBag1", -6f, -3f);
		GameDay.Touch(go, 1f, 1f);
		BoosterMaker maker = go.AddComponent<BoosterMaker>();
		maker.boosterPrefab = Prefabs.Get("Game/Booster");
		maker.category = "boosters";
		Build.Set(maker, "sparkleParticle", Build.Particles(go, "Sparkles"));
		Build.Done(go);
		return new[] { maker };
	}

	/// <summary>The place where the venue's rune spawner stands.</summary>
	public static Transform[] RuneSlots(GameObject manager)
	{
		return new[] { Build.Place(manager, "RuneSlot1", -6f, 0f).transform };
	}
}
