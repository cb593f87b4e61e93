using Spine.Unity;
using UnityEngine;

/// <summary>
/// What comes to a day besides the customers: the goblin thief and the evil eye, and the scroll
/// the player taps for its effect.
/// </summary>
public static class GameDayGoblins
{
	public static void Register()
	{
		Prefabs.Register("Game/Sparkles", () => Build.ParticlePrefab("Sparkles"));
		Prefabs.Register("Game/GoblinThief", () => {
			GameObject go = Build.Prefab("GoblinThief");
			GameDay.Touch(go, 1f, 1f);
			GoblinThief thief = go.AddComponent<GoblinThief>();
			thief.button = go.AddComponent<GenericButton>();
			thief.tipParticle = Prefabs.Get("Game/CoinParticle");
			thief.hitParticle = Prefabs.Get("Game/Sparkles");
			thief.goblinBodySkeleton = Skeleton(go, "Body");
			thief.goblinHandSkeleton = Skeleton(go, "Hand");
			return Build.Done(go);
		});
		Prefabs.Register("Game/EvilEye", () => {
			GameObject go = Build.Prefab("EvilEye");
			GameDay.Touch(go, 1f, 1f);
			go.AddComponent<EvilEye>().button = go.AddComponent<GenericButton>();
			return Build.Done(go);
		});
	}

	static SkeletonAnimation Skeleton(GameObject parent, string name)
	{
		GameObject go = Build.Child(parent, name);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<SkeletonAnimation>();
	}

	public static void Goblins(GoblinManager manager)
	{
		manager.goblinThiefPrefab = Prefabs.Get("Game/GoblinThief");
		manager.evilEyePrefab = Prefabs.Get("Game/EvilEye");
	}

	/// <summary>The scroll's particles: its burst and glow, which the tool data names, and the screen vignette.</summary>
	public static void Scrolls(ToolManager tools, ToolList toolList)
	{
		foreach (string key in new[] { "SUN_SCROLL", "GOBLIN_SCROLL" }) {
			ToolDetail detail = toolList.ToolDetailForKey(key);
			detail.burstPrefab = Prefabs.Get("Game/Sparkles");
			detail.glowPrefab = Prefabs.Get("Game/Sparkles");
		}
		Build.Set(tools, "vignettePrefab", Prefabs.Get("Game/Sparkles"));
		tools.category = "scrolls";
	}
}
