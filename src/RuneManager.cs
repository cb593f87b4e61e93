/*
 * Creates rune spawners for the current venue and keeps them in a table keyed by rune key. Load
 * reads the venue's rune unlock keys. For each unlocked one, it makes a spawner once under the
 * position slot at that key's index, sets its cooldown and price levels from saved upgrade levels,
 * and adds the rune to the list passed to GameManager. Tutorial ActivateRunes events turn spawner
 * production on or off, per rune or for all.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class RuneManager : MonoBehaviour, IFrameLoad {
    [SerializeField]
    private GameObject runeSpawnerPrefab;

    [SerializeField]
    private Transform[] positions;
    /// <summary>
    /// Maps rune key to its RuneSpawner; filled only by MakeSpawner.
    /// </summary>
    private Hashtable runes;

    [SerializeField]
    private RuneAssets runeAssets;

    /// <summary>
    /// Rune keys unlocked by the latest Load, rebuilt on each call.
    /// </summary>
    private List<string> unlockedRunes;

    [SerializeField]
    private OrderAvailabilityList availabilityList;
    private string[] unlockKeys;
    void Awake()
    {
        runes = new Hashtable();
        Bribedex.Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
    }

    private void OnDisable()
    {
        if (Bribedex.Singleton<EventManager>.Instance != null)
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
    }

    void DidReceiveTutorialActionEvent(TutorialActionEvent tutorialEvent)
    {
        if (tutorialEvent.eventKey == "ActivateRunes")
        {
            // Each pair's value is parsed as a bool; text that does not parse gives false, which
            // turns production off.
            foreach (ActionKeyPair input in tutorialEvent.table)
            {
                bool value;
                bool.TryParse(input.value, out value);
                // ALL applies to every spawner made so far; any other key must already be in the
                // table, since a missing key gives null and the assignment then throws.
                if (input.key == "ALL")
                {
                    foreach (RuneSpawner item in runes.Values)
                    {
                        item.canMake = value;
                    }
                }
                else
                {
                    var runeSpawn = ((RuneSpawner)runes[input.key]);
                    runeSpawn.canMake = value;
                }
            }
        }
    }

    public void Load()
    {
        runeAssets.Load();
        unlockedRunes = new List<string>();

        unlockKeys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).runeKeys;

        // Indexes stay aligned with positions even for skipped entries: with keys A, empty, B,
        // rune B goes under positions[2], so positions needs at least as many slots as keys.
        for (int i = 0; i < unlockKeys.Length; i++)
        {
            if (unlockKeys[i] != string.Empty)
            {
                // The unlock key gates the rune, while the rune key from GetItemKey names the
                // spawner and its details.
                LoadRuneSpawner(unlockKeys[i], availabilityList.GetItemKey(unlockKeys[i]), i);
            }
        }

        Bribedex.Singleton<GameManager>.Instance.SetAvailableRunes(unlockedRunes);

    }

    void LoadRuneSpawner(string unlockKey, string runeKey, int posIndex)
    {
        if (PlayerSaveData.Instance.LevelForKey(unlockKey) > 0)
        {
            // A second Load reuses an existing spawner instead of making another, but its levels
            // are still refreshed.
            if (!runes.ContainsKey(runeKey))
            {
                MakeSpawner(runeKey, posIndex);
            }
            UpdateLevels(runeKey);
            unlockedRunes.Add(runeKey);
        }
    }

    void UpdateLevels(string runeKey)
    {
        RuneSpawner spawner = (RuneSpawner)runes[runeKey];

        RuneDetail detail = runeAssets.RuneDetailForKey( runeKey );

        // Quality and cooldown upgrades are stored under separate save keys named in the rune's
        // detail; quality sets the spawner's price level.
        int qualityLevel = PlayerSaveData.Instance.LevelForKey(detail.keys.qualityLevelKey);
        int cooldownLevel = PlayerSaveData.Instance.LevelForKey(detail.keys.cooldownLevelKey);

        spawner.SetCooldownLevel(cooldownLevel);
        spawner.SetPriceLevel(qualityLevel);
        
    }

    void MakeSpawner(string runeKey, int posIndex)
    {
        RuneDetail detail = runeAssets.RuneDetailForKey(runeKey);
        
        GameObject instance = Instantiate(runeSpawnerPrefab) as GameObject;
        instance.transform.SetParent(positions[posIndex]);
        // Zero local position places the spawner exactly on its slot.
        instance.transform.localPosition = Vector3.zero;
        RuneSpawner spawner = instance.GetComponent<RuneSpawner>();

        spawner.SetRuneDetail(detail);

        runes.Add(runeKey, spawner);
    }

    #region Load Frame
    public List<string> AssetsToLoad()
    {
        return runeAssets.AssetBundles();
    }
    #endregion
}
