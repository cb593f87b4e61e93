/*
 * Keeps booster details keyed by string in a table built on enable, plus a caller-set list of
 * available booster keys for random picks. SetAvailableBoosters must be called before
 * RandomBooster or AreBoostersAvailable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BoosterList", menuName = "ScriptableObjects/BoosterList")]
public class BoosterList : ScriptableObject
{
  [SerializeField] private BoosterDetail[] boosterDetails;

  private Hashtable boosterTable;

  [SerializeField] private BoosterBag boosterBag;

  private void OnEnable()
  {
    boosterTable = new Hashtable();
    foreach (BoosterDetail booster in boosterDetails)
    {
      // Hashtable.Add throws if two details share a key.
      boosterTable.Add(booster.key, booster);
    }
  }

  public BoosterDetail BoosterDetailForKey(string key)
  {
    if (boosterTable.ContainsKey(key))
    {
      return (BoosterDetail) boosterTable[key];
    }
    else
    {
      return null;
    }
  }

  /// <summary>
  /// Returns null when no boosters are available. It also returns null if the picked key has no
  /// detail, because BoosterDetailForKey returns null for unknown keys.
  /// </summary>
  public BoosterDetail RandomBooster()
  {
    if (availableBoosters.Count > 0)
    {
      return BoosterDetailForKey(Balance.GetRandomValueFromList(availableBoosters));
    }
    else
    {
      return null;
    }
  }

  private List<string> availableBoosters;
  public void SetAvailableBoosters(List<string> available)
  {
    // Stores the caller's list itself, not a copy, so later changes the caller makes to that list
    // show up here.
    availableBoosters = available;
  }

  public bool AreBoostersAvailable ()
  {
    return availableBoosters.Count > 0;
  }

    public BoosterBag AssetsForBag()
    {
        return boosterBag;
    }
}
