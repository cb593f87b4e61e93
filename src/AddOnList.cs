/*
 * Holds the add-on blueprints and turns string keys into AddOnDetail and AddOnData, using a
 * key-to-blueprint table that is built when the asset is enabled. It also hands out the jar and
 * sack asset references for drinks or snacks. SetAvailableAddOns sorts a set of unlocked keys into
 * four buckets by type and placement, and the Random* and Are*Available methods read those
 * buckets. SetAvailableAddOns must therefore run before any of them, because the buckets stay
 * unassigned until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AddOnList", menuName = "ScriptableObjects/AddOnList")]
public class AddOnList : ScriptableObject {


    /// <summary>
    /// Source array for addOnBlueprintTable; each blueprint's key must be unique within it.
    /// </summary>
    [SerializeField] private AddOnDetailBlueprint[] addOnBlueprint;

    /// <summary>
    /// Maps blueprint.key to its AddOnDetailBlueprint, so that lookups do not scan the array.
    /// </summary>
    private Hashtable addOnBlueprintTable;

    // This represents the only CondimntJar in the game
    [SerializeField] private CondimentJar condimentJar;
    [SerializeField] private CondimentJar snackCondimentJar;
    // This represents the only GarnishSack in the game
    [SerializeField] private GarnishSack garnishSack;
    [SerializeField] private GarnishSack snackGarnishSack;

    // A unity function that is called when the scriptable object goes into the manager's reference
    private void OnEnable ()
    {
        // The table is rebuilt from scratch on each enable, so edits to addOnBlueprint are picked
        // up.
        addOnBlueprintTable = new Hashtable();
        // For each add on blueprint in the array, add it to the table
        foreach (AddOnDetailBlueprint blueprint in addOnBlueprint)
        {
            // Hashtable.Add throws on a duplicate key, so two blueprints that share a key stop the
            // build at the second one.
            addOnBlueprintTable.Add(blueprint.key, blueprint);
        }
    }

    /// <summary>
    /// The key must be in the table. A missing key yields null, and the Detail call on it then
    /// throws. This overload passes the caller's levels through to the blueprint.
    /// </summary>
    public AddOnDetail AddOnDetailForKey(string key, AddOnLevels levels)
    {
        AddOnDetailBlueprint blueprint = (AddOnDetailBlueprint) addOnBlueprintTable[key];
        AddOnDetail detail = blueprint.Detail(levels);
        return detail;
    }

    /// <summary>
    /// Same lookup as the levels overload, but it asks the blueprint for its default Detail().
    /// </summary>
    public AddOnDetail AddOnDetailForKey(string key)
    {
        AddOnDetailBlueprint blueprint = (AddOnDetailBlueprint) addOnBlueprintTable[key];
        AddOnDetail detail = blueprint.Detail();
        return detail;
    }

    /// <summary>
    /// Shortcut that goes from key to the default detail's Data() in one call.
    /// </summary>
    public AddOnData AddOnDataForKey(string key)
    {
        AddOnDetailBlueprint blueprint = (AddOnDetailBlueprint)addOnBlueprintTable[key];
        AddOnDetail detail = blueprint.Detail();
        return detail.Data();
    }

    /// <summary>
    /// Only AddOnPlacement.Drink gets condimentJar; every other placement gets snackCondimentJar.
    /// </summary>
    public CondimentJar AssetsForJar(AddOnPlacement placement)
    {
        if (placement == AddOnPlacement.Drink)
        {
            return condimentJar;
        }
        else
        {
            return snackCondimentJar;
        }
        
    }

    /// <summary>
    /// Same split as AssetsForJar: Drink placement gets garnishSack and anything else gets
    /// snackGarnishSack.
    /// </summary>
    public GarnishSack AssetsForSack(AddOnPlacement placement)
    {
        if (placement == AddOnPlacement.Drink)
        {
            return garnishSack;
        }
        else
        {
            return snackGarnishSack;
        }
    }

    /// <summary>
    /// Picks a key from the drink-condiment bucket with Balance.GetRandomValueFromList, then builds
    /// its default data. It returns null when the bucket is empty. The three methods below repeat
    /// this for the other buckets.
    /// </summary>
    public AddOnData RandomCondiment()
    {
        if (availableCondiments.Count > 0)
        {
            return AddOnDetailForKey(Balance.GetRandomValueFromList(availableCondiments)).Data();
        } else
        {
            return null;
        }
    }

    public AddOnData RandomGarnish()
    {
        if ( availableGarnishes.Count > 0)
        {
            return AddOnDetailForKey(Balance.GetRandomValueFromList(availableGarnishes)).Data();
        } else
        {
            return null;
        }
    }

    public AddOnData RandomSnackCondiment()
    {
        if (availableSnackCondiments.Count > 0)
        {
            return AddOnDetailForKey(Balance.GetRandomValueFromList(availableSnackCondiments)).Data();
        }
        else
        {
            return null;
        }
    }

    public AddOnData RandomSnackGarnish()
    {
        if (availableSnackGarnishes.Count > 0)
        {
            return AddOnDetailForKey(Balance.GetRandomValueFromList(availableSnackGarnishes)).Data();
        }
        else
        {
            return null;
        }
    }

    // Filter the add ons into seperate lists for the manager to generate orders from
    List<string> availableCondiments;
    List<string> availableGarnishes;
    // Snack
    List<string> availableSnackCondiments;
    List<string> availableSnackGarnishes;

    /// <summary>
    /// Replaces all four buckets on every call, so earlier results are discarded. Each key is
    /// looked up through AddOnDetailForKey, so every key must exist in the table. A key whose type
    /// and placement match none of the four pairs is left out. For example, a Condiment/Drink key
    /// goes into availableCondiments and a Garnish/Snack key goes into availableSnackGarnishes.
    /// </summary>
    public void SetAvailableAddOns(List<string> available)
    {
        availableCondiments = new List<string>();
        availableGarnishes = new List<string>();
        availableSnackCondiments = new List<string>();
        availableSnackGarnishes = new List<string>();
        foreach (string key in available)
        {
            AddOnDetail detail = AddOnDetailForKey(key);
            if (detail.type == AddOnType.Condiment && detail.placement == AddOnPlacement.Drink)
            {
                availableCondiments.Add(key);
            } else if ( detail.type  == AddOnType.Condiment && detail.placement == AddOnPlacement.Snack)
            {
                availableSnackCondiments.Add(key);
            } else if ( detail.type == AddOnType.Garnish && detail.placement == AddOnPlacement.Drink)
            {
                availableGarnishes.Add(key);
            } else if (detail.type == AddOnType.Garnish && detail.placement == AddOnPlacement.Snack)
            {
                availableSnackGarnishes.Add(key);
            }
        }
    }

    /// <summary>
    /// Reads the bucket filled by SetAvailableAddOns, so it needs that call first.
    /// </summary>
    public bool AreCondimentsAvailable()
    {
        return availableCondiments.Count > 0;
    }

    public bool AreGarnishesAvailable()
    {
        return availableGarnishes.Count > 0;
    }

    public bool AreSnackCondimentsAvailable()
    {
        return availableSnackCondiments.Count > 0;
    }

    public bool AreSnackGarnishesAvailable()
    {
        return availableSnackGarnishes.Count > 0;
    }
}
