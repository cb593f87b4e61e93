/*
 * Shows a guest as a plain image. SetGuestData hides the image and requests the thumbnail bundle.
 * When the loader calls DidLoad, the sprite is fetched by thumbLocation.assetName, the image is
 * shown and didLoadCallback runs. Scale and tint are applied straight to the image.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

public class GuestImagePortrait : GuestPortrait {

    public Image image;

    public override void SetGuestData(GuestShopData shopData)
    {
        base.SetGuestData(shopData);

        image.gameObject.SetActive(false);
        AssetLoader.Instance.LoadAssetBundle(shopData.thumbLocation.assetBundleName, DidLoad);
    }

    public override void SetScale(Vector3 scale)
    {
        base.SetScale(scale);

        image.transform.localScale = scale;
    }

    public override void SetAssetColor(Color color) {
        base.SetAssetColor(color);
        image.color = color;
    }


    public void DidLoad(string bundlename)
    {
        // The null check covers a load that finishes after the image is gone; in that case the
        // callback is skipped too.
        if (image != null)
        {
            image.gameObject.SetActive(true);
            image.sprite =  AssetLoader.Instance.ObjectForKey<Sprite>(data.thumbLocation.assetName, typeof(Sprite));

            if(didLoadCallback != null){
                didLoadCallback();
            }
        }
    }
}
