/*
 * Shows a customer as a pooled Spine skeleton and animates it from a satisfaction level.
 * LoadSpriteData borrows a skeleton from the customer's recycler by presetKey, applies the skin,
 * replays any level set earlier and then tells the loader it is done. Recycle strips the
 * SkeletonUtility that LoadCustomerParticle may have added and returns the skeleton to the pool.
 * SetSatisfactionLevel picks the idle loop and, when the skeleton has one, a repeating twitch.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLocation;
using Lanretor.AssetLoader;
using Bribedex;
using Spine.Unity;
using Spine;
using UnityEngine;

public class CustomerSprite : MonoBehaviour
{
    public ICustomerSpriteLoad customerSpriteLoader;

    private SkeletonAnimation skeletonAnim;
    private int currentZLevel;

    public CustomerKey customerKey;

    /// <summary>
    /// -1 means no level yet; SetSatisfactionLevel stores levels that arrive before loading so that
    /// LoadSpriteData can apply them.
    /// </summary>
    private int currentSatisfactionLevel = -1;

    public Customer customer;

    private AssetLocation prefabLocation;

    private Coroutine routine;

    public void Recycle()
    {
        SkeletonUtility skeletonUtility = skeletonAnim.GetComponent<SkeletonUtility>();
        if (skeletonUtility != null)
        {
            // The spawned bone hierarchy is destroyed along with the utility, so the skeleton goes
            // back to the pool without extra bones.
            if (skeletonUtility.boneRoot != null)
                Destroy(skeletonUtility.boneRoot.gameObject);
            Destroy(skeletonUtility);
        }
        customer.customerSpineRecycler.ReturnObject(skeletonAnim.gameObject);
    }

    public void LoadSpriteData(CustomerKey customerKey)
    {
        this.customerKey = customerKey;
        var obj = customer.customerSpineRecycler.GetObject(customerKey.presetKey);

        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;

        skeletonAnim = obj.GetComponent<SkeletonAnimation>();

        skeletonAnim.skeleton.SetSkin(customerKey.skinKey);
        skeletonAnim.skeleton.SetToSetupPose();
        
        SetSatisfactionLevel(currentSatisfactionLevel);
        customerSpriteLoader.DidFinishLoading(this);
    }

	public void LoadCustomerParticle(GameObject particlePrefab, string attachToPart)
	{
		// Spawns follow bones for the whole skeleton and places an instance of the prefab under
		// the bone named attachToPart, so it moves with that part; the skeleton must already be
		// loaded.
		SkeletonUtility skeletonUtility = skeletonAnim.gameObject.AddComponent<SkeletonUtility>();
		skeletonUtility.SpawnHierarchy(SkeletonUtilityBone.Mode.Follow, true, true, true);

		SkeletonUtilityBone[] skeletonBones = skeletonUtility.GetComponentsInChildren<SkeletonUtilityBone>();

        foreach (var bone in skeletonBones)
        {
            if (bone.bone.Data.Name == attachToPart)
            {
                GameObject particleObj = GameObject.Instantiate(particlePrefab, bone.transform);
            }
        }
    }

    public void SetZOrder(int startLevel)
    {
        currentZLevel = startLevel;
        skeletonAnim.GetComponent<MeshRenderer>().sortingOrder = currentZLevel;
    }

    /// <summary>
    /// Maps satisfaction to an animation suffix from 1 to 5, with higher levels giving lower
    /// suffixes: level 0 gives 6, clamped to 5; level 3 gives 3; level 5 gives 1; level -1 gives 7,
    /// clamped to 5.
    /// </summary>
    private int ConvertToIndices(int input)
    {
        int maxIndices = 5;
        int output = 6 - input;
        return Mathf.Clamp(output, 1, maxIndices);
    }

	public void SetSatisfactionLevel(int level)
	{
		currentSatisfactionLevel = level;
		if (level >= 0 && skeletonAnim != null && skeletonAnim.state != null)
		{
			currentSatisfactionLevel = level;
			//max 5, 1 idx offset
			int singleIndexLevel = ConvertToIndices(level);


			// Stops the previous twitch loop so that only the current level's twitch runs.
			if (routine != null)
			{
				StopCoroutine(routine);
				routine = null;
			}
			skeletonAnim.state.SetAnimation(0, "idle" + singleIndexLevel, true);
			Spine.Animation twitchAnimation = skeletonAnim.skeleton.data.FindAnimation("twitch" + singleIndexLevel);
			if (twitchAnimation != null)
			{
				routine = StartCoroutine(TwitchRoutine(singleIndexLevel));
			}
		}
	}

	/// <summary>
	/// Every 3 to 5 seconds plays the twitch once and queues the idle loop after the twitch's
	/// duration; it runs until SetSatisfactionLevel stops it.
	/// </summary>
	public IEnumerator TwitchRoutine(int index)
	{
        Spine.Animation animation = skeletonAnim.skeleton.data.FindAnimation("twitch" + index);
        while (true)
        {
            float randomDuration = UnityEngine.Random.Range(3.0f, 5.0f);

            yield return new WaitForSeconds(randomDuration);

            skeletonAnim.state.SetAnimation(0, "twitch" + index, false);

            skeletonAnim.state.AddAnimation(0, "idle" + index, true, animation.duration);
        }
       
    }

    /// <summary>
    /// Plays the order animation once, if the skeleton has one, then returns to the current idle
    /// loop after 0.5 seconds.
    /// </summary>
    public void PlayOrder()
    {
        int singleIndexLevel = ConvertToIndices(currentSatisfactionLevel);
        var animation = skeletonAnim.skeleton.data.FindAnimation("order");

        if (animation != null)
        {
            skeletonAnim.state.SetAnimation(0, animation, false);
            skeletonAnim.state.AddAnimation(0, "idle" + singleIndexLevel, true, 0.5f);
        }
    }
}
