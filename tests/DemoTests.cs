using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanretor.PlayFab;
using Newtonsoft.Json;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The PlayFab demo scene: gifts, promos and image ads from title data, and their caches.</summary>
public class DemoTests
{
	/// <summary>The player the gift filters and promo limits ask about.</summary>
	class Player : IPlayFabGiftDelegate, IPlayFabPromoDelegate
	{
		/// <summary>
		/// Fixed answers the filters are tested against: only the gift id "claimed" counts as
		/// claimed, the player id is ME, the first login was ten days ago and there were two
		/// purchases.
		/// </summary>
		public bool HasClaimedGift(string giftID) { return giftID == "claimed"; }
		public string GetPlayFabId() { return "ME"; }
		public DateTime GetFirstLoginDate() { return DateTime.Now.AddDays(-10); }
		public int GetPurchaseCount() { return 2; }

		/// <summary>
		/// Only the sticky set reports active items, just c, and c has been bought once; with c's
		/// purchase_limit of 1 the promo test expects sticky to show only a.
		/// </summary>
		public List<string> GetActivePromoItems(string setID, DateTime startDate, DateTime endDate) { return setID == "sticky" ? new List<string> { "c" } : null; }
		public int TimesPurchased(string productID) { return productID == "c" ? 1 : 0; }
		/// <summary>
		/// The cycle set last showed index 0, so two every_show items start after it: b at 1, then
		/// c at 2 is skipped as bought out, giving b and d and a last shown index of 3.
		/// </summary>
		public int GetLastActiveItemIndex(string setID) { return setID == "cycle" ? 0 : -1; }
		public int TimesPurchasedLifetime(string setID) { return setID == "bought_out" ? 1 : 0; }
		public int TimesPurchasedWithinTimePeriod(string setID, DateTime startDate, DateTime endDate) { return setID == "bought_today" ? 1 : 0; }
	}

	static string Json(object value) { return JsonConvert.SerializeObject(value); }

	static string Day(int days) { return DateTime.Today.AddDays(days).ToString("s"); }

	/// <summary>
	/// Two gifts needing one passed filter each: welcome asks for the android platform and buyer
	/// for a purchase count of at least 1. The demo run expects only the welcome one to show.
	/// </summary>
	static object Gifts(string title)
	{
		var filter = new { type = "purchase_count", value = "1", rule = "higher_or_equal" };
		return new { gifts = new[] {
			new { id = "welcome", title, required_filters = 1, filters = new object[] { new { type = "platform", value = "android" } } },
			new { id = "buyer", title = "Buyer gift", required_filters = 1, filters = new object[] { filter } },
		} };
	}

	[Fact]
	public void TheDemoFiltersCachesAndShowsAnAdAndTheNextRunReadsTheCache()
	{
		string dir = Harness.NewDataDir();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		PlayFabTitleServer.SetTitleData("Gifts", Json(Gifts("Welcome gift")));
		PlayFabTitleServer.SetTitleData("Promos", Json(new {
			items = new[] { new { product_id = "a" }, new { product_id = "b" } },
			sets = new[] { new { set_id = "starter", items = new[] { "a", "b" }, cycle_mode = "every_show", show_count = 1 } },
		}));
		PlayFabTitleServer.SetTitleData("Interstitials", Json(new { google_play = new[] { new { id = "ad1", image_path = "ads/ad1.png" } } }));
		// The ad's image_path is relative to this content folder; the run must copy the picture
		// byte for byte into cache/ImageAds.
		string picture = Path.Combine(dir, "playfab", "content", "ads", "ad1.png");
		Directory.CreateDirectory(Path.GetDirectoryName(picture));
		File.WriteAllBytes(picture, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
		const string input = "wait 8; scene Demo; wait 3; press GameManagerDemo FetchGifts; wait 1; press PromoHandlerDemo GetPromoItems; wait 1; press GameManagerDemo ShowAd; wait 1";

		string output = Harness.Play(dir, input);
		Assert.Contains("The gift: Welcome gift", output);
		Assert.DoesNotContain("The gift: Buyer gift", output);
		Assert.Contains("set: starter active item: a", output);
		Assert.DoesNotContain("active item: b", output);
		Assert.True(File.Exists(Path.Combine(dir, "cache", "Promos", "gifts_config.dat")));
		Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(Path.Combine(dir, "cache", "ImageAds", "ad1.png")));
		Assert.DoesNotContain("Exception", output);

		// With changed title data and a deleted picture, the second run can only show the welcome
		// gift and skip the GetTitleData and GetContentDownloadUrl calls by reading the first
		// run's cache.
		PlayFabTitleServer.SetTitleData("Gifts", Json(Gifts("Changed gift")));
		File.Delete(picture);
		output = Harness.Play(dir, input);
		Assert.Contains("Found cached gift data", output);
		Assert.Contains("The gift: Welcome gift", output);
		Assert.Contains("Found cached promo data", output);
		Assert.Contains("set: starter active item: a", output);
		Assert.DoesNotContain("PlayFab: GetTitleData", output);
		Assert.DoesNotContain("PlayFab: GetContentDownloadUrl", output);
		Assert.DoesNotContain("Exception", output);
	}

	/// <summary>The demo scene as the first scene, with its own managers, signed in.</summary>
	static void StartDemo(string key, object titleData)
	{
		// Starts from a reset engine with only the one title data key set, so each test sees just
		// its own data; the tests set their Player delegate after this returns.
		Harness.ResetEngine();
		PlayFabTitleServer.SetTitleData(key, Json(titleData));
		Scenes.Register();
		SceneManager.Load("Demo");
		Assert.True(PlayerLoop.RunUntil(() => PlayFabManager.Instance.IsLoggedIn, 5));
	}

	/// <summary>
	/// Bridges a callback fetch to a return value: the callback stores the result and raises done,
	/// and the player loop runs until then or the limit of 5, which fails the test rather than
	/// returning the default.
	/// </summary>
	static T Answer<T>(Action<Action<T>> fetch)
	{
		T answer = default(T);
		bool done = false;
		fetch(result => { answer = result; done = true; });
		Assert.True(PlayerLoop.RunUntil(() => done, 5));
		return answer;
	}

	static List<PlayFabGift> ClaimableGifts()
	{
		return Answer<List<PlayFabGift>>(done => PlayFabGiftManager.Instance.FetchClaimableGifts((m, date, gifts) => done(gifts)));
	}

	[Fact]
	public void GiftsNeedTheirDatesVersionAndEnoughPassedFilters()
	{
		Func<string, string, string, object> filter = (type, value, rule) => new { type, value, rule };
		Func<string, int, object[], object> gift = (id, required, filters) => new { id, required_filters = required, filters };
		StartDemo("Gifts", new { gifts = new object[] {
			gift("any", 0, new[] { filter("player_id", "OTHER", "") }),
			gift("ids", 1, new[] { filter("player_id", "OTHER, ME", "") }),
			gift("two_of_three", 2, new[] { filter("purchase_count", "5", "higher_or_equal"), filter("days_since_first_login", "7", "greater"), filter("platform", "Android", "") }),
			gift("too_few", 2, new[] { filter("purchase_count", "2", "lower"), filter("first_login", Day(-5), "higher"), filter("last_login", Day(-1), "greater") }),
			gift("desktop", 1, new[] { filter("device_type", "desktop", "") }),
			gift("last_login", 1, new[] { filter("last_login", "2020-01-01", "higher_or_equal") }),
			gift("claimed", 0, new object[0]),
			new { id = "over", end_date = Day(-1) },
			new { id = "future", start_date = Day(1) },
			new { id = "newer", min_version = "1.1" },
			new { id = "older", min_version = "0.9.5" },
		} });
		// Must be set before the fetch, since the player id, purchase count, first login and
		// claimed checks ask it.
		PlayFabGiftManager.Instance.Delegate = new Player();

		List<string> ids = ClaimableGifts().Select(g => g.giftID).ToList();
		// any needs no passed filter and ids finds ME in its list. two_of_three passes two of
		// three because 2 purchases is under 5 while 10 days is over 7. too_few, desktop and
		// claimed fail, over ended and future hasn't begun, and the version bounds keep older but
		// drop newer.
		Assert.Equal(new[] { "any", "ids", "two_of_three", "last_login", "older" }, ids);
	}

	[Fact]
	public void GiftsComeFromMemoryThenTheCacheFileUntilBothExpire()
	{
		StartDemo("Gifts", Gifts("First"));
		PlayFabGiftManager manager = PlayFabGiftManager.Instance;
		Assert.Equal("First", ClaimableGifts()[0].title);
		PlayFabTitleServer.SetTitleData("Gifts", Json(Gifts("Second")));
		// The second title is not seen yet: the gifts come from memory within the cache time.
		Assert.Equal("First", ClaimableGifts()[0].title);

		// Aging the memory copy falls back to the cache file, still First, and takes the file's
		// creation time as the new update time.
		manager.lastUpdateTime = DateTime.MinValue;
		Assert.Equal("First", ClaimableGifts()[0].title);
		Assert.Equal(File.GetCreationTime(Path.Combine(Application.temporaryCachePath, "Promos", "gifts_config.dat")), manager.lastUpdateTime);

		// With no cache time left the file is stale too, so the fetch reaches the changed title
		// data.
		manager.cacheDuration = 0;
		Assert.Equal("Second", ClaimableGifts()[0].title);
	}

	[Fact]
	public void TheImageAdIsPickedFromThisStoresAdsWithinTheirDatesByWeightAndShown()
	{
		Func<string, object> ad = id => new { id, image_path = id + ".png" };
		StartDemo("Interstitials", new {
			google_play = new object[] { new { id = "old", image_path = "old.png", end_date = Day(-1) }, new { id = "none", image_path = "none.png", priority_weight = 0 }, ad("on") },
			amazon_store = new[] { ad("amazon") },
		});
		string content = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "playfab", "content");
		Directory.CreateDirectory(content);
		foreach (string id in new[] { "old", "none", "on", "amazon" }) {
			File.WriteAllBytes(Path.Combine(content, id + ".png"), new byte[] { 1 });
		}

		// Five picks all give on: old ended yesterday, none has weight 0 and amazon belongs to
		// another store, so on is the only candidate.
		for (int i = 0; i < 5; i++) {
			Assert.Equal("on", Answer<PlayFabImageAd>(done => PlayFabAdManager.Instance.FetchImageAd((m, shown) => done(shown))).id);
		}
		// Pressing the show button and running one frame must put on's cached texture, the very
		// same object, into the demo's ad sprite.
		UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.name == "ShowAdButton").Press();
		PlayerLoop.Run(1);
		Assert.Same(PlayFabAdManager.Instance.imageAds.Single(a => a.id == "on").image, UnityEngine.Object.FindObjectOfType<GameManagerDemo>().ad.sprite.texture);
	}

	[Fact]
	public void PromoSetsShowInTheirRepeatCycleWithinPurchaseLimitsAndCycleTheirItems()
	{
		string[] weekdays = { "su", "mo", "tu", "we", "th", "fr", "sa" };
		DateTime today = DateTime.Today;
		Func<string, string, string, double, object> set = (id, mode, schedule, duration) =>
			new { set_id = id, items = new[] { "a" }, repeat_mode = mode, repeat_schedule = schedule, show_duration = duration };
		StartDemo("Promos", new {
			items = new object[] { new { product_id = "a" }, new { product_id = "b" }, new { product_id = "c", purchase_limit = 1 }, new { product_id = "d" } },
			sets = new object[] {
				set("daily", "daily", "", 86400), set("daily_short", "daily", "", 1),
				set("weekly", "weekly", weekdays[(int)today.DayOfWeek], 86400),
				set("weekly_past", "weekly", weekdays[(int)today.AddDays(-1).DayOfWeek], 3600),
				set("monthly", "monthly", today.Day.ToString(), 86400),
				set("yearly", "yearly", today.DayOfYear.ToString(), 86400),
				new { set_id = "interval", items = new[] { "a" }, repeat_mode = "day_interval", repeat_schedule = "5", show_duration = 86400, start_date = Day(-10) },
				new { set_id = "interval_off", items = new[] { "a" }, repeat_mode = "day_interval", repeat_schedule = "3", show_duration = 86400, start_date = Day(-10) },
				new { set_id = "ended", items = new[] { "a" }, end_date = Day(-1) },
				new { set_id = "bought_out", items = new[] { "a" }, purchase_limit_lifetime = 1 },
				new { set_id = "bought_today", items = new[] { "a" }, repeat_mode = "daily", show_duration = 86400, purchase_limit_repeat = 1 },
				new { set_id = "cycle", items = new[] { "a", "b", "c", "d" }, cycle_mode = "every_show", show_count = 2 },
				new { set_id = "sticky", items = new[] { "a", "c" }, cycle_mode = "every_show", show_count = 2 },
			},
		});
		PlayFabPromoManager.Instance.Delegate = new Player();

		List<PlayFabPromoItemSet> sets = Answer<List<PlayFabPromoItemSet>>(done => PlayFabPromoManager.Instance.FetchPromoItems((m, date, active) => done(active), null));
		// daily_short's one second and weekly_past's hour from yesterday have run out. interval
		// starts ten days back and repeats every 5 days, so it restarts today. interval_off
		// restarted a day ago (10 = 3·3 + 1) and its one day has ended. ended, bought_out and
		// bought_today drop out as well.
		Assert.Equal(new[] { "daily", "weekly", "monthly", "yearly", "interval", "cycle", "sticky" }, sets.Select(s => s.setID));
		PlayFabPromoItemSet cycle = sets.Single(s => s.setID == "cycle");
		Assert.Equal(new[] { "b", "d" }, cycle.activeItems);
		Assert.Equal(3, cycle.lastShownIndex);
		Assert.Equal(new[] { "a" }, sets.Single(s => s.setID == "sticky").activeItems);
		// Ten days is two whole 5-day cycles, so the current cycle started at today's midnight.
		Assert.Equal(today, sets.Single(s => s.setID == "interval").currentCycleStart);
	}
}
