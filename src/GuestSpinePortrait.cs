/*
 * Shows a guest as an animated Spine skeleton. SetGuestData hides the graphic, applies
 * skeletonScale and requests the skeleton bundle. DidLoad assigns the SkeletonDataAsset,
 * initialises the graphic again, sets defaultSkin, loops idle1 on track 0 and then calls
 * didLoadCallback.
 */
using UnityEngine;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

using Spine.Unity;

public class GuestSpinePortrait : GuestPortrait {

	public SkeletonGraphic graphic; 

	public override void SetGuestData(GuestShopData shopData)
	{
        Debug.Log("SHOP DATA" + shopData.nameKey);
        base.SetGuestData(shopData);
        graphic.gameObject.SetActive(false);

        AssetLoader.Instance.LoadAssetBundle(shopData.skelDataLocation.assetBundleName, DidLoad);
        SetScale(data.skeletonScale);
    }

    public override void SetScale(Vector3 scale)
    {
        base.SetScale(scale);

        graphic.transform.localScale = scale;
    }

    public void DidLoad(string bundlename)
    {
        graphic.gameObject.SetActive(true);

        graphic.skeletonDataAsset = AssetLoader.Instance.ObjectForKey<SkeletonDataAsset>(data.skelDataLocation.assetName, typeof(SkeletonDataAsset));
        // Initialize(true) rebuilds the skeleton from the newly assigned asset, so Skeleton and
        // AnimationState are used only after this call.
        graphic.Initialize(true);

        graphic.Skeleton.SetSkin(data.defaultSkin);
        graphic.AnimationState.SetAnimation(0, "idle1", true);

        if(didLoadCallback != null){
            didLoadCallback();
        }
    }
}
