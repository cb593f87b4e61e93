/*
 * Applies loaded materials to particle renderers: placing sets the ParticleSystemRenderer's
 * material to the Material the AssetLoader returns for the item's asset name, and clearing sets it
 * back to null.
 */
using UnityEngine;
using Lanretor.AssetLoader;

namespace Lanretor.AssetLoader
{
    public class ParticleAssetPlacer : AssetPlacer
    {
        protected override void OnAssetPlacerPlace(AssetPlacerItem placerItem)
        {
            // A null target is skipped with a warning rather than dereferenced.
            if(placerItem.target != null){
                ParticleSystemRenderer system = placerItem.target.GetComponent<ParticleSystemRenderer>();
                system.material = AssetLoader.Instance.ObjectForKey<Material>(placerItem.assetName, typeof(Material));
            }else{
                Debug.LogWarning("CRASH ATTEMPT FAILED AT PARTICLEASSETPLACER");
            }
        }   

        protected override void OnAssetPlacerClear(AssetPlacerItem placerItem)
        {
            if(placerItem.target != null){
                ParticleSystemRenderer system = placerItem.target.GetComponent<ParticleSystemRenderer>();
                // Clearing only detaches the material from the renderer.
                system.material = null;
            }else{
                Debug.LogWarning("CRASH ATTEMPT FAILED AT CLEAR PARTICLEASSETPLACER");
            }
       }   
    }
}
