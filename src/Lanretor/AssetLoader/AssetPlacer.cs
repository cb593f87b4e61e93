/*
 * Placer for AssetPlacerItem; subclasses say how an asset is placed and cleared.
 */
using UnityEngine;

namespace Lanretor.AssetLoader
{
	public class AssetPlacer : Placer<AssetPlacerItem>
	{
	}
}
