/*
 * Holds the configured coin, gem, offer and event-loot purchase entries. It maps a store product
 * id back to its entry and builds the Unity product definitions for registering products.
 * Configured ids are stored without their prefix, and Balance.AddProductIdPrefix adds it both when
 * comparing and when building definitions.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor;
using Lanretor.Monetization;

[CreateAssetMenu(fileName = "InAppList", menuName = "ScriptableObjects/InAppList")]
public class InAppList : ScriptableObject
{
	[SerializeField]
	private InAppData[] inAppCoinsList;

	[SerializeField]
	private InAppData[] inAppGemsList;

	[SerializeField]
	private OffersData[] offersList;

    [SerializeField]
    private InAppData eventLootData;

	public InAppData[] GetInAppCoins()
	{
		return inAppCoinsList;
	}

	public InAppData[] GetInAppGems()
	{
		return inAppGemsList;
	}

	public OffersData[] GetOffers()
	{
		return offersList;
	}

	public InAppData GetInAppDataForProductId(string productId)
	{
		foreach (InAppData inAppData in inAppCoinsList)
		{
			// The incoming id is compared against the prefixed regular id and the prefixed sale
			// id. Coins are searched before gems, and the first match wins.
			if (productId == Balance.AddProductIdPrefix(inAppData.productID) || productId == Balance.AddProductIdPrefix(inAppData.saleProductID))
			{
				return inAppData;
			}
		}

		foreach (InAppData inAppData in inAppGemsList)
		{
			if (productId == Balance.AddProductIdPrefix(inAppData.productID) || productId == Balance.AddProductIdPrefix(inAppData.saleProductID))
			{
				return inAppData;
			}
		}

		// Offers and the event-loot entry are not searched, so their ids return null here.
		return null;
	}

	public List<UnityProductDefinition> GetProductDefinitionList()
	{
		List<UnityProductDefinition> productList = new List<UnityProductDefinition>();

		List<InAppData> inAppDataList = new List<InAppData>();
		foreach (InAppData data in inAppCoinsList)
		{
			inAppDataList.Add(data);
		}

		foreach (InAppData data in inAppGemsList)
		{
			inAppDataList.Add(data);
		}

        // Event loot is registered as a product, although the lookup above does not search it.
        inAppDataList.Add(eventLootData);

		foreach (InAppData iapData in inAppDataList)
		{
			productList.Add(GetProductDefinition(iapData.productID));

			// An entry whose sale id is empty gives one definition, and any other entry gives two.
			// For example, six entries with two sale ids plus event loot give 9.
			if (iapData.saleProductID != string.Empty)
			{
				productList.Add(GetProductDefinition(iapData.saleProductID));
			}
		}
		return productList;
	}

	public UnityProductDefinition GetProductDefinition(string productId)
	{
		// The same prefixed id is registered for both Google Play and the Apple App Store.
		StoreProductDefinition storeProductDefinitionGP = new StoreProductDefinition();
		storeProductDefinitionGP.id = Balance.AddProductIdPrefix(productId);
        storeProductDefinitionGP.type = StoreType.GooglePlay;

        StoreProductDefinition storeProductDefinitionApple = new StoreProductDefinition();
		storeProductDefinitionApple.id = Balance.AddProductIdPrefix(productId);
		storeProductDefinitionApple.type = StoreType.AppleAppStore;

        List<StoreProductDefinition> storeProductDefinitionList = new List<StoreProductDefinition>();
        storeProductDefinitionList.Add(storeProductDefinitionGP);
        storeProductDefinitionList.Add(storeProductDefinitionApple);

		UnityProductDefinition upd = new UnityProductDefinition()
		{
			id = Balance.AddProductIdPrefix(productId),
			type = UnityEngine.Purchasing.ProductType.Consumable,
			storeIds = storeProductDefinitionList

		};
		return upd;
	}
}
