// Stand-in for the Spine runtime's Unity components (renderer): they keep the skeleton, skin and
// animation set on them, draw nothing, and advance the animation state once a frame.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		[NonSerialized] SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet) {
			if (skeletonData == null) skeletonData = new SkeletonData();
			return skeletonData;
		}
	}

	/// <summary>The skeleton and animation state of one renderer, built from its data asset on first use.</summary>
	sealed class SkeletonInstance
	{
		public readonly Skeleton skeleton;
		public readonly AnimationState state;

		public SkeletonInstance(SkeletonDataAsset asset) {
			SkeletonData data = asset != null ? asset.GetSkeletonData(true) : new SkeletonData();
			skeleton = new Skeleton(data);
			state = new AnimationState(data);
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		[NonSerialized] SkeletonInstance instance;

		SkeletonInstance Instance {
			get {
				if (instance == null) instance = new SkeletonInstance(skeletonDataAsset);
				return instance;
			}
		}

		public Skeleton skeleton { get { return Instance.skeleton; } }
		public AnimationState state { get { return Instance.state; } }

		void Update() {
			instance?.state.Update(Time.deltaTime);
		}
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		[NonSerialized] SkeletonInstance instance;

		SkeletonInstance Instance {
			get {
				if (instance == null) Initialize(false);
				return instance;
			}
		}

		public Skeleton Skeleton { get { return Instance.skeleton; } }
		public SkeletonData SkeletonData { get { return Instance.skeleton.data; } }
		public AnimationState AnimationState { get { return Instance.state; } }

		/// <summary>Builds the skeleton from the data asset; with overwrite, again even when built.</summary>
		public void Initialize(bool overwrite) {
			if (instance != null && !overwrite) return;
			instance = new SkeletonInstance(skeletonDataAsset);
		}

		void Update() {
			instance?.state.Update(Time.deltaTime);
		}
	}

	public class SkeletonUtilityBone : MonoBehaviour
	{
		public enum Mode { Follow, Override }

		public Mode mode;
		[NonSerialized] public Bone bone;
	}

	public class SkeletonUtility : MonoBehaviour
	{
		public Transform boneRoot;

		/// <summary>Makes a root child, boneRoot, holding one object per bone of the skeleton beside it, each with its SkeletonUtilityBone.</summary>
		public GameObject SpawnHierarchy(SkeletonUtilityBone.Mode mode, bool pos, bool rot, bool sca) {
			SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
			Skeleton skeleton = skeletonAnimation != null ? skeletonAnimation.skeleton : GetComponent<SkeletonGraphic>()?.Skeleton;
			if (skeleton == null) return null;
			var root = new GameObject("SkeletonUtility-Root");
			root.transform.SetParent(transform, false);
			boneRoot = root.transform;
			foreach (Bone bone in skeleton.Bones) {
				var go = new GameObject(bone.Data.Name);
				go.transform.SetParent(boneRoot, false);
				SkeletonUtilityBone utilityBone = go.AddComponent<SkeletonUtilityBone>();
				utilityBone.mode = mode;
				utilityBone.bone = bone;
			}
			return root;
		}
	}
}
