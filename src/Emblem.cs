/*
 * Animated badge. Awake requests its asset bundle, and DidLoad instantiates the prefab under this
 * object, takes its SkeletonAnimation as imageActive, resets it and sets isLoaded. ShowEmblem
 * fades out the inactive image, plays "spawn" followed by a looping "animation", fires the label
 * trigger and plays the given sound; ResetEmblem restores the inactive look.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine;
using Spine.Unity;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

public class Emblem : MonoBehaviour
{
    public SkeletonAnimation imageActive;

    public Image imageInactive;
    public Text description;
    public ParticleSystem[] burstParticles, glowParticles;

    public AudioSource audioSource;
    public Animator labelAnimator;

    public AssetLocation location;
	public bool isLoaded;

    public float scaleUpDuration = 0.2f;
    public Vector3 scaleUp = new Vector3(1.1f, 1.1f, 1.1f);

    public float scaleDownDuration = 0.2f;
    public Vector3 scaleDown = Vector3.one;

    public Vector3 startScale = new Vector3(5f, 5f, 5f);
    public float scaleDownTime = 0.5f;

    public float rotStartTime = 0.5f;
    public float rotDecay = 0.5f;
    public float rotAngle = 40f;

    public void Awake()
    {
		AssetLoader.Instance.LoadAssetBundle(location.assetBundleName, DidLoad);
        isLoaded = false;
    }

    void Start()
    {
        
    }

	void DidLoad(string bundleName)
	{
        GameObject prefab = AssetLoader.Instance.ObjectForKey<GameObject>(location.assetName, typeof(GameObject));
        GameObject newObject = Instantiate(prefab) as GameObject;

        newObject.transform.SetParent(transform);
        newObject.transform.localPosition = Vector3.zero;
        newObject.transform.localScale = Vector3.one;

        // ShowEmblem dereferences imageActive, so callers should wait for isLoaded before showing.
        imageActive = newObject.GetComponentInChildren<SkeletonAnimation>();

		ResetEmblem();

		isLoaded = true;
	}

    public void ShowEmblem(AudioClip sfx)
    {
        imageInactive.CrossFadeAlpha(0f, 0.4f, false);

		imageActive.gameObject.SetActive(true);

		// Starts the burst and glow particles when track 0 reports an end while GetCurrent(0)
		// names the "spawn" animation.
		imageActive.state.End += (Spine.AnimationState state, int trackIndex) =>
		{
			TrackEntry entry = state.GetCurrent(0);

			if (trackIndex == 0 && entry.Animation.Name == "spawn")
			{
				foreach (ParticleSystem burstParticle in burstParticles)
				{
					burstParticle.Play();
				}

                foreach (ParticleSystem glowParticle in glowParticles)
				{
					glowParticle.Play();
				}
			}

			Debug.Log(String.Format("track {0} started a new animation.", trackIndex));
		};

		imageActive.state.SetAnimation(0, "spawn", false);
		imageActive.state.AddAnimation(0, "animation", true, 0);

        labelAnimator.SetTrigger("ShowLabel");

        audioSource.clip = sfx;
        AudioManager.PlaySFX(audioSource);
    }

    public void ResetEmblem()
    {
        imageInactive.CrossFadeAlpha(1f, 0f, false);

        // imageActive stays null until DidLoad runs, and EmblemHandler resets emblems from its own
        // Awake, which may come first.
        if (null != imageActive)
        {
            imageActive.gameObject.SetActive(false);
        }
    }

    public void HideDesc()
    {
        description.gameObject.SetActive(false);
    }
}
