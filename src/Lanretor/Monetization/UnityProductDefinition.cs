/*
 * Serializable value type pairing a product id and purchasing ProductType with a list of per-store
 * definitions, each set directly by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Lanretor.Monetization
{
	[Serializable]
	public struct UnityProductDefinition
	{
		public string id;
		public ProductType type;
		public List<StoreProductDefinition> storeIds;

		public UnityProductDefinition(string id, ProductType type, List<StoreProductDefinition> storeIds)
		{
			this.id = id;
			this.type = type;
			this.storeIds = storeIds;
		}
	}
}
