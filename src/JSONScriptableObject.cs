/*
 * Empty ScriptableObject base that other list assets, such as ShopThumbnailList, derive from.
 */
using UnityEngine;
using Lanretor;

public class JSONScriptableObject : ScriptableObject {

}
