/*
 * Spawns flying currency particles that travel from a world position to the matching counter on
 * the coin frame and report to that counter's bar. Static helpers turn a currency amount into a
 * particle count and a value per particle, so large sums still show a bounded burst. The spawner
 * also listens to loading events. When a load starts it destroys every burst still in flight, and
 * once loading ends it registers the configured sprite pairs using sprites from the asset loader.
 */
using Lanretor.AssetLoader;
using Lanretor.Recycler;
using UnityEngine;
using TalnoRa.UI;

/// <summary>
/// Serializable so that key and asset-name pairs can be filled in the inspector for
/// DidFinishLoading.
/// </summary>
[System.Serializable]
public class SpritePairKeys
{
    public string key;
    public string assetName;
}


public class PPCurrencySpawner : CurrencySpawner
{
    public SpritePairKeys[] onLoadPairs;

    private CoinFrame coinFrame;

    //**** College of thumbs ****
    //Coins: 1-15/(27); 15-25/(100); 25-40/(2,500); 40-60+/(4,500)

    public static CurrencyValueCount CoinCountForValue(int coinValue)
    {
        // Each tier divides the value by a per-coin amount as floats, clamps to the tier's min and
        // max count, then truncates; 300 gives 300/27 = 11.1, so 11 coins worth about 27.27 each,
        // and 0 clamps up to 1 coin worth 0.
        if (coinValue <= 400)
        {
            int minCoin = 1;
            int maxCount = 15;
            float maxCoin = 27;
            int coins = (int)Mathf.Clamp((coinValue / maxCoin), minCoin, maxCount);
            float coinValuePerCoin = (float)coinValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }

        // 1000 gives 10, clamped up to 15 coins of about 66.67 each.
        if (coinValue <= 2500)
        {
            int minCoin = 15;
            int maxCount = 25;
            float maxCoin = 100;
            int coins = (int)Mathf.Clamp((coinValue / maxCoin), minCoin, maxCount);
            float coinValuePerCoin = (float)coinValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }

        // Covers values up to 100000; 50000 gives 20, clamped up to 25 coins of 2000 each.
        if (coinValue <= (2500 + 97500))
        {
            int minCoin = 25;
            int maxCount = 40;
            float maxCoin = 2500;
            int coins = (int)Mathf.Clamp((coinValue / maxCoin), minCoin, maxCount);
            float coinValuePerCoin = (float)coinValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }
        else
        {
            // 200000 gives 44.4, truncated to 44 coins.
            int minCoin = 40;
            int maxCount = 60;
            float maxCoin = 4500;
            int coins = (int)Mathf.Clamp((coinValue / maxCoin), minCoin, maxCount);
            float coinValuePerCoin = (float)coinValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }

    }

    public static CurrencyValueCount GemCountForValue(int gemValue)
    {
        // Below 10 each gem is its own particle with value 1, so 0 spawns no particles.
        if (gemValue < 10)
        {
            return new CurrencyValueCount(gemValue, 1);
        }
        else if (gemValue < 100)
        {
            // 60 gives 12 particles of 5; 30 gives 6, clamped up to 10 particles of 3.
            int minCoin = 10;
            int maxCount = 20;
            float maxCoin = 5;
            int coins = (int)Mathf.Clamp((gemValue / maxCoin), minCoin, maxCount);
            float coinValuePerCoin = (float)gemValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }
        else
        {
            // From 100 up the count is fixed at 30 and only the value per particle grows.
            int coins = 30;
            float coinValuePerCoin = (float)gemValue / (float)coins;
            return new CurrencyValueCount(coins, coinValuePerCoin);
        }
    }

    public CoinFrame CoinFrame
    {
        get
        {
            // Found by tag on first use and cached for later calls.
            if (coinFrame == null)
            {
                coinFrame = GameObject.FindWithTag("CoinFrame").GetComponent<CoinFrame>();
            }
            return coinFrame;
        }
    }

    public virtual void SpawnItem(Vector3 position, float startAmount, CurrencyValueCount cvc, CurrencyType type, float spawnScale = 1)
    {
        string name = string.Empty;
        Vector3 targetPosition;

        ICurrencyCallback callback;
        // Every type other than Ruby or Sapphire, including the special event types, is sent as
        // coins.
        if (type == CurrencyType.Ruby)
        {
            name = "ruby";
            GameObject rubyTarget = GameObject.FindWithTag("RubyTarget");
            targetPosition = rubyTarget.transform.position;
            callback = CoinFrame.GetComponent<CoinFrame>().rubyBar;
        }
        else if (type == CurrencyType.Sapphire)
        {
            name = "sapphire";
            GameObject rubyTarget = GameObject.FindWithTag("SapphireTarget");
            targetPosition = rubyTarget.transform.position;
            callback = CoinFrame.GetComponent<CoinFrame>().sapphireBar;
        }
        else
        {
            name = "coin";
            GameObject coinTarget = GameObject.FindWithTag("CoinTarget");
            targetPosition = coinTarget.transform.position;

            callback = CoinFrame.GetComponent<CoinFrame>().coinsBar;
        }
        // startAmount and the callback travel with the burst so the target bar can be updated as
        // particles arrive; SpawnParticle comes from the CurrencySpawner base class.
        CurrencyBurstData cbd = new CurrencyBurstData(name, cvc);
        cbd.callback = callback;
        cbd.startAmount = startAmount;
        cbd.spawnScale = spawnScale;
        SpawnParticle(position, targetPosition, cbd);
    }


    public virtual void SpawnFrames(Vector3 position, CurrencyValueCount cvc, float spawnScale = 1)
    {
        string name = string.Empty;
        name = "frame";

        // Frames fly to the coin counter but set no callback or start amount.
        GameObject coinTarget = GameObject.FindWithTag("CoinTarget");
        Vector3 targetPosition = coinTarget.transform.position;

        CurrencyBurstData cbd = new CurrencyBurstData(name, cvc);
        cbd.spawnScale = spawnScale;
        SpawnParticle(position, targetPosition, cbd);
    }

    public virtual void SpawnSpecialDrops(Vector3 position, float startAmount, CurrencyValueCount cvc, CurrencyType type, float spawnScale = 1)
    {
        string special = string.Empty;
        // Any other type leaves the prefix empty, so the sprite names become just "1", "2" and
        // "3".
        if (type == CurrencyType.SpringEggs)
        {
            special = "easter_egg";
        }
        else if (type == CurrencyType.HalloweenPumpkins)
        {
            special = "halloween_pumpkin";
        }
        else if (type == CurrencyType.ChristmasGifts)
        {
            special = "christmas_gift";
        }
        Vector3 targetPosition;
        ICurrencyCallback callback;

        callback = CoinFrame.GetComponent<CoinFrame>().eventDropsBar;
        GameObject coinTarget = GameObject.FindWithTag("EventDropTarget");
        targetPosition = coinTarget.transform.position;

        CurrencyValueCount cvc2 = cvc;
        // Each drop picks from three numbered variants of the prefix, and the first variant also
        // serves as the burst's main name.
        CurrencyBurstData cbd = new CurrencyBurstData(special + "1", new string[] { special + "1", special + "2", special + "3" }, cvc2);
        cbd.callback = callback;
        cbd.startAmount = startAmount;
        cbd.spawnScale = spawnScale;
        SpawnParticle(position, targetPosition, cbd);
    }

    private void OnEnable()
    {
        Bribedex.Singleton<EventManager>.Instance.AddListener<LoadingFinishEnd>(DidFinishLoading);
        Bribedex.Singleton<EventManager>.Instance.AddListener<LoadingBeginStart>(DidLoad);
    }

    private void OnDisable()
    {
        // Guards against the event manager singleton already being null when this object is
        // disabled.
        if (Bribedex.Singleton<EventManager>.Instance != null)
        {
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<LoadingFinishEnd>(DidFinishLoading);
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<LoadingBeginStart>(DidLoad);
        }
    }

    private void DidLoad(LoadingBeginStart end)
    {
        // Null entries in roots are skipped, and the list is emptied afterwards so later loads do
        // not see destroyed bursts.
        foreach (CurrencyBurst root in roots)
        {
            if (root != null)
            {
                Destroy(root.gameObject);
            }
        }
        roots.Clear();
    }

    private void DidFinishLoading(LoadingFinishEnd loadingEnd)
    {
        foreach (SpritePairKeys pair in onLoadPairs)
        {

            // Runs after loading ends so that the asset loader can supply each sprite by its asset
            // name.
            AddSpritePair(new SpritePair(pair.key, AssetLoader.Instance.ObjectForKey<Sprite>(pair.assetName, typeof(Sprite))));
        }
    }
}
