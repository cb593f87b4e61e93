/*
 * Registers, under string keys with Prefabs, the builders for a day's frames and for the emblem
 * prefab. Each frame builder follows the same path: Build.Prefab makes the root, Build.Frame adds
 * the frame component, and named children are created and handed to Build.Set with the name of the
 * field they fill. Buttons get the name of the handler they call, and the builder ends with
 * Build.Done. The evaluation frame is put together from helpers: Box and Row make its statistic
 * blocks, and Emblems fills the handler's non-public pair list through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;
using SmartLocalization.Editor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The frames of a day: the pregame card, the game HUD with its coin, customer and event-gift
/// panels, the pause dialog, the event bonus and the evaluation, with the emblems it awards.
/// </summary>
public static class GameDayFrames
{
	public static void Register()
	{
		Prefabs.Register("Game/PregameFrame", () => {
			GameObject go = Build.Prefab("PregameFrame");
			PregameFrame frame = Build.Frame<PregameFrame>(go, "PREGAMEFRAME");
			Build.Set(frame, "levelText", Build.Text(go, "LevelText"));
			Build.Set(frame, "dayText", Build.Text(go, "DayText"));
			Build.Set(frame, "goalText", Build.Text(go, "GoalText"));
			Build.Set(frame, "assetPlacer", go.AddComponent<ImageAssetPlacer>());
			return Build.Done(go);
		});
		Prefabs.Register("Game/GameFrame", () => {
			GameObject go = Build.Prefab("GameFrame");
			GameFrame frame = Build.Frame<GameFrame>(go, "GAMEFRAME");
			GameObject time = Build.Child(go, "TimePanel");
			TimePanel timePanel = time.AddComponent<TimePanel>();
			Build.Set(timePanel, "timeFill", time.AddComponent<Image>());
			Build.Set(frame, "timePanel", timePanel);
			GameObject coins = Build.Child(go, "CoinPanel");
			CoinPanel coinPanel = coins.AddComponent<CoinPanel>();
			Build.Set(coinPanel, "priceText", Build.Text(coins, "CoinText", "0"));
			Build.Set(coinPanel, "bouncer", coins.AddComponent<JellyBouncer>());
			GameObject served = Build.Child(go, "CustomerPanel");
			// The CustomerPanel component is not kept in a variable or stored on the frame; only
			// its text field is wired.
			Build.Set(served.AddComponent<CustomerPanel>(), "customerText", Build.Text(served, "CustomerText", "0"));
			GameObject drops = Build.Child(go, "EventDropPanel");
			EventDropPanel dropPanel = drops.AddComponent<EventDropPanel>();
			Build.Set(dropPanel, "eventDropText", Build.Text(drops, "EventDropText"));
			Build.Set(dropPanel, "bouncer", drops.AddComponent<JellyBouncer>());
			// The button is tied to GameFrame by the handler name "DidPause", so renaming that
			// method means changing this string too.
			Build.Button(go, frame, "DidPause");
			return Build.Done(go);
		});
		Prefabs.Register("Game/PauseFrame", () => {
			GameObject go = Build.Prefab("PauseFrame");
			PauseFrame frame = Build.Frame<PauseFrame>(go, "PAUSEFRAME");
			Build.Button(go, frame, "DidPressBack");
			Build.Button(go, frame, "DidPressRestart");
			Build.Button(go, frame, "DidPressExit");
			Build.Button(go, frame, "ColorBlindButtonPressed");
			return Build.Done(go);
		});
		Prefabs.Register("Game/EventBonusFrame", () => {
			GameObject go = Build.Prefab("EventBonusFrame");
			EventBonusFrame frame = Build.Frame<EventBonusFrame>(go, "EVENTBONUSFRAME");
			frame.askModal = Build.Child(go, "AskModal");
			frame.askText = Build.Label(frame.askModal, "askText", "EventBonus.Body");
			frame.resultModal = Build.Child(go, "ResultModal");
			// Unlike askText, the result label gets a null key rather than a fixed localization
			// key.
			frame.resultText = Build.Label(frame.resultModal, "resultText", null);
			frame.dropsPanel = Build.Child(frame.resultModal, "DropsPanel");
			frame.dropsQuantityText = Build.Text(frame.dropsPanel, "dropsQuantityText");
			Build.Button(go, frame, "DidPressWatchAd");
			Build.Button(go, frame, "DidPressBack");
			return Build.Done(go);
		});
		Prefabs.Register("Game/EvalFrame", EvalFrame);
		Prefabs.Register("emblem", () => {
			GameObject go = Build.Prefab("emblem");
			// The emblem's SkeletonAnimation sits on a child named "Animation", not on the root,
			// and this builder returns without calling Build.Done.
			Build.Child(go, "Animation").AddComponent<SkeletonAnimation>();
			return go;
		});
	}

	static GameObject EvalFrame()
	{
		GameObject go = Build.Prefab("EvalFrame");
		EvalFrame frame = Build.Frame<EvalFrame>(go, "EVALFRAME");
		Build.Set(frame, "levelText", Build.Text(go, "LevelText"));
		Text day = Build.Text(go, "DayText");
		// Only the day text gets an Animator of its own, added on the text's own object.
		day.gameObject.AddComponent<Animator>();
		Build.Set(frame, "dayText", day);
		Build.Set(frame, "customerBox", Box(go, "Customers", "Served", "Lost"));
		Build.Set(frame, "cookedBox", Box(go, "Goods", "GoodsServed", "Wasted"));
		Build.Set(frame, "earningsRow", Row(go, "Earnings"));
		Build.Set(frame, "tipsRow", Row(go, "Tips"));
		Build.Set(frame, "balanceRow", Row(go, "Balance"));
		Build.Set(frame, "emblemHandler", Emblems(go));
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	/// <summary>
	/// Builds a two-entry block from name prefixes. For example, Box(go, "Customers", "Served",
	/// "Lost") makes a child "Customers" holding ServedTitle, ServedValue, LostTitle and LostValue,
	/// wired to title1, value1, title2 and value2.
	/// </summary>
	static EvalDescriptionBox Box(GameObject frame, string name, string first, string second)
	{
		GameObject go = Build.Child(frame, name);
		EvalDescriptionBox box = go.AddComponent<EvalDescriptionBox>();
		Build.Set(box, "title1", Build.Text(go, first + "Title"));
		Build.Set(box, "value1", Build.Text(go, first + "Value"));
		Build.Set(box, "title2", Build.Text(go, second + "Title"));
		Build.Set(box, "value2", Build.Text(go, second + "Value"));
		return box;
	}

	/// <summary>
	/// Row(go, "Tips") makes a child "Tips" with TipsTitle, TipsValue and TipsExtra. The title's
	/// object also gets a LocalizedText. value and extra are set directly as fields, while the
	/// other members go through Build.Set.
	/// </summary>
	static EvalFrameRow Row(GameObject frame, string name)
	{
		GameObject go = Build.Child(frame, name);
		EvalFrameRow row = go.AddComponent<EvalFrameRow>();
		Text title = Build.Text(go, name + "Title");
		Build.Set(row, "title", title);
		Build.Set(row, "localizedText", title.gameObject.AddComponent<LocalizedText>());
		row.value = Build.Text(go, name + "Value");
		row.extra = Build.Text(go, name + "Extra");
		Build.Set(row, "animator", go.AddComponent<Animator>());
		return row;
	}

	/// <summary>The three emblems of a day, each with its description and its sound.</summary>
	static EmblemHandler Emblems(GameObject frame)
	{
		GameObject go = Build.Child(frame, "Emblems");
		EmblemHandler handler = go.AddComponent<EmblemHandler>();
		// EmblemPair is a non-public nested type, so the list must be built as List<EmblemPair>
		// through MakeGenericType. A plain list of objects would not have that element type.
		Type pairType = typeof(EmblemHandler).GetNestedType("EmblemPair", System.Reflection.BindingFlags.NonPublic);
		IList pairs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pairType));
		var sounds = new List<AudioClip>();
		foreach (string key in new[] { "all_served", "all_happy", "no_wasted" }) {
			GameObject emblemObject = Build.Child(go, key);
			Emblem emblem = emblemObject.AddComponent<Emblem>();
			emblem.location = new AssetLocation("emblems", "emblem");
			emblem.description = Build.Text(emblemObject, key + "Description");
			// The true argument lets Activator use a non-public constructor.
			object pair = Activator.CreateInstance(pairType, true);
			// GetField(string) finds only public fields, so key and emblem must stay public on
			// EmblemPair. Otherwise GetField returns null and SetValue throws.
			pairType.GetField("key").SetValue(pair, key);
			pairType.GetField("emblem").SetValue(pair, emblem);
			pairs.Add(pair);
			// One placeholder clip is added per key in the same loop, so sounds[i] belongs to the
			// pair at index i.
			sounds.Add((AudioClip)Placeholder.Make(typeof(AudioClip), key));
		}
		Build.Set(handler, "emblems", pairs);
		Build.Set(handler, "sfxs", sounds);
		return handler;
	}
}
