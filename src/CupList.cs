/*
 * Groups cup details by CupSize on enable and picks a random cup of a given size, either as bare
 * data or as a new ServingCup instantiated from cupTemplate. It also gives add-on z-order through
 * the universal cup detail and lists the asset bundles the cups need before loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "CupList", menuName = "ScriptableObjects/CupList")]
public class CupList : JSONScriptableObject, IFrameLoad
{

    [SerializeField] private List<CupDetail> cupDetails;

    private Hashtable cupsDetailsTable;

    [SerializeField] private UniversalCupDetail universalCupDetail;

    [SerializeField] private GameObject cupTemplate;

    // A unity function that is called when the scriptable object goes into the manager's reference
    private void OnEnable()
    {
        // Each size maps to a List of CupDetail; the list is created the first time its size
        // appears.
        cupsDetailsTable = new Hashtable();
        foreach (CupDetail cup in cupDetails)
        {
            CupSize size = cup.cupSize;
            if (!cupsDetailsTable.ContainsKey(size))
            {
                List<CupDetail> cupDetails = new List<CupDetail>();
                cupsDetailsTable.Add(size, cupDetails);
            }
            List<CupDetail> cups = (List<CupDetail>)cupsDetailsTable[size];
            cups.Add(cup);

        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so every index from 0 to Count-1 can
    /// be chosen. The size must have at least one cup, or the lookup returns null and Count throws.
    /// </summary>
    public CupDetail RandomCupDetail(CupSize size)
    {
        List <CupDetail> cups = (List<CupDetail>) cupsDetailsTable[size];
        CupDetail detail = cups[UnityEngine.Random.Range(0, cups.Count)];

        return detail;
    }

    /// <summary>
    /// Instantiates a fresh copy of cupTemplate on each call, and the template must carry a
    /// ServingCup component. The detail pick matches RandomCupDetail.
    /// </summary>
    public ServingCup RandomCup(CupSize size)
    {
        GameObject cupObject = GameObject.Instantiate(cupTemplate.gameObject);
        ServingCup cup = cupObject.GetComponent<ServingCup>();
        List<CupDetail> cups = (List<CupDetail>)cupsDetailsTable[size];
        CupDetail detail = cups[UnityEngine.Random.Range(0, cups.Count)];
        cup.SetCupDetail(detail);
        return cup;
    }

    public int GetAddOnZOrder(string key)
    {
        return universalCupDetail.GetAddOnZOrder(key);
    }

    public void UpdateCondimentFill(CondimentFillData data)
    {
    }

    /// <summary>
    /// Adds two bundle names per cup, thumbnail first and then assets. Names shared between cups
    /// appear more than once.
    /// </summary>
    public List<string> AssetsToLoad()
    {
        List<string> assets = new List<string>();
        foreach (CupDetail detail in cupDetails)
        {
            assets.Add(detail.thumbnailData.assetBundleName);
            assets.Add(detail.assetsLocation.assetBundleName);
        }
        return assets;
    }
}
