/*
 * Holds an editor-configured array of product definitions as a Unity asset and returns that array
 * to callers.
 */
using UnityEngine;
using Lanretor.Monetization;
using Lanretor.Util;

[CreateAssetMenu(fileName = "Product Definition List", menuName = "Lanretor/UI/Product Definition List")]
public class ProductDefinitionList : JSONScriptableObject
{
    public UnityProductDefinition[] productList;

    public UnityProductDefinition[] GetProductDefinitionList()
    {
        // Returns the stored array itself, so changes made by callers change the asset's data.
        return productList;
    }
}
