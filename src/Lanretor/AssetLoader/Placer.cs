/*
 * Loads the asset bundles named by a list of placer items and passes each item to an overridable
 * place hook once its bundle arrives. ReplaceAssets groups items by bundle name and counts them;
 * OnAssetBundleLoad places a group, removes it, and runs the optional end callback when the count
 * reaches zero. Awake or Start may begin loading, depending on two flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

namespace Lanretor.AssetLoader
{
	[Serializable]
	public class AssetPlacerItem : BundleLocation 
	{
        public string assetName;
        public GameObject target;
	}

	public class Placer<T> : MonoBehaviour where T : AssetPlacerItem
    {
		public bool replaceOnAwake;
		public bool replaceOnStart;

        public List<T> targets;

        private Hashtable assetTable;
        private int count;

        private Action  endEvent;

        void Awake()
		{
            // The table must exist before ReplaceAssets runs, so it is built here even when
            // replaceOnAwake is false.
            assetTable = new Hashtable();

            if(replaceOnAwake) {
                ReplaceAssets();
            }
		}

        void Start()
        {
            if (replaceOnStart){
                ReplaceAssets();
            }
        }

        protected virtual void OnAssetPlacerPlace(T placerItem)
        {

        }

        protected virtual void OnAssetPlacerClear(T placerItem)
        {
            
        }
        
        public void ClearAssets(){
            foreach (var item in targets)
            {
                OnAssetPlacerClear(item);
            }       
        }

        public void ReplaceAssets(Action endEvent = null)
        {

            count = 0;
            assetTable.Clear();
            this.endEvent = endEvent;
            
            foreach (var item in targets) {
                string assetBundleName = item.assetBundleName;
                List<T> itemList;

                if(assetTable.ContainsKey(assetBundleName)){
                    itemList = (List<T>) assetTable[assetBundleName];
                }else{
                    itemList = new List<T>();
                    assetTable.Add(assetBundleName, itemList);
                }

                itemList.Add(item);
                count++;
            
                // The bundle is requested once per item; a callback for a bundle whose group was
                // already placed finds no table entry and does nothing.
                AssetLoader.Instance.LoadAssetBundle(item.assetBundleName, OnAssetBundleLoad);
            }

        }

        protected void OnAssetBundleLoad(string bundlename)
        {
            if(assetTable.Contains(bundlename)){
                List<T> itemList = (List<T>) assetTable[bundlename];
                foreach (var item in itemList)
                {
                    OnAssetPlacerPlace(item);
                    count--;
                }
                itemList.Clear();
                assetTable.Remove(bundlename);
                // Example: three items in two bundles give count 3; it drops to 1 after the first
                // bundle loads, and the callback fires after the second.
                if(count == 0 && endEvent != null) {
                    endEvent();
                }
            }
        }
    }  
}
