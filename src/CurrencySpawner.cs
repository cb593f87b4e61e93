/*
 * Creates currency bursts from a prefab under its own transform and supplies them with sprites
 * looked up by string key. Awake builds a Hashtable from the serialized pairs list and an empty
 * roots list; SpawnParticle then instantiates a burst, records it in roots, resolves its sprite
 * keys and hands everything to the burst. Each burst's completeAction is wired to BurstDidFinish,
 * which drops it from roots, so roots holds bursts that have not reported completion. The data
 * holders below carry a count with a value, a key-sprite pair and burst settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CurrencySpawner : MonoBehaviour {
	[SerializeField] private GameObject burstPrefab;
	public Coroutine audioRoutine;
    public List<SpritePair> pairs;
    public Hashtable pairTable;
    protected List<CurrencyBurst> roots;

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public Sprite GetSpriteForKey(string key) {
        if(pairTable.ContainsKey(key)) {
            SpritePair pair = pairTable[key] as SpritePair;
            return pair.sprite;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Unknown keys are skipped, so the result can be shorter than keys; for keys {a, x, b} with
    /// only a and b registered it holds two sprites.
    /// </summary>
    public Sprite[] GetSpritesForKey(string[] keys) {
        List<Sprite> sprites = new List<Sprite>();
        foreach(string key in keys) {
            if(pairTable.ContainsKey(key)) {
                SpritePair pair = pairTable[key] as SpritePair;
                sprites.Add(pair.sprite);
            }
        }
        return sprites.ToArray();
    }

    public void AddSpritePair(SpritePair pair) {
        // Hashtable.Add throws on a duplicate key, so two pairs with the same key in the list make
        // Awake fail.
        pairTable.Add(pair.key, pair);
    }

    /// <summary>
    /// Subclass overrides need to call this base method, or pairTable and roots stay null.
    /// </summary>
    protected virtual void Awake() {
        // Create pair table and populate with pairs
        pairTable = new Hashtable();
        foreach(SpritePair pair in pairs) {
            this.AddSpritePair(pair);
        }
        roots = new List<CurrencyBurst>();
    }

    public void SpawnParticle(Vector3 startPosition, Vector3 endPosition, CurrencyBurstData burstData) {

        CurrencyBurst burst = this.CreateBurst(burstData);
        // Set after CreateBurst parents the burst, so this world position is not altered by the
        // reparenting.
        burst.transform.position = startPosition;
        Sprite[] sprites = this.GetSpritesForKey(burstData.spriteKeys);
        burst.LoadWithData(sprites, endPosition, burstData);
    }

    protected virtual void BurstDidFinish(CurrencyBurst burst) {
        // A repeated report, or a burst not created here, leaves roots unchanged.
        if(roots.Contains(burst)) {
            roots.Remove(burst);
        }
    }

    private CurrencyBurst CreateBurst(CurrencyBurstData data) {
        GameObject burstObject = GameObject.Instantiate(burstPrefab) as GameObject;
        CurrencyBurst burst = burstObject.GetComponent<CurrencyBurst>();

        // Parenting first and then resetting local scale and rotation makes the burst follow the
        // spawner's scale and orientation whatever the prefab's own values.
        burst.transform.SetParent(this.transform);
        burst.transform.localScale = Vector3.one;
        burst.transform.localRotation = Quaternion.identity;

        burst.completeAction = BurstDidFinish;
        roots.Add(burst);
        return burst;
    }
}


public class CurrencyValueCount {
    public int count;
    public float value;

    public CurrencyValueCount(int count, float value) {
        this.count = count;
        this.value = value;
    }
}

[System.Serializable]
public class SpritePair {
    public string key;
    public Sprite sprite;

    public SpritePair(string key, Sprite sprite) {
        this.key = key;
        this.sprite = sprite;
    }
}

public class CurrencyBurstData {
    public string key;
    public string[] spriteKeys;
    public float amount;
    /// <summary>
    /// callback and startAmount are left at their defaults by both constructors; spawnScale starts
    /// at 1.
    /// </summary>
    public float spawnScale = 1f;
    public float count;
    public ICurrencyCallback callback;
    public float startAmount;

    public CurrencyBurstData(string key, string[] spriteKeys, CurrencyValueCount cvc) {
        this.key = key;
        this.spriteKeys = spriteKeys;
        this.count = cvc.count;
        this.amount = cvc.value;
    }

    public CurrencyBurstData(string key, CurrencyValueCount cvc) {
        this.key = key;
        // With no explicit sprite keys, the currency key doubles as the only sprite key.
        this.spriteKeys = new string[]{ key };
        this.count = cvc.count;
        this.amount = cvc.value;
    }
}
