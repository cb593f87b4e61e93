/*
 * Keeps keyed emblems and their sounds: it resets them on Awake, in edit mode too, shows one by
 * key, reports when all are loaded and replays the final burst.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EmblemHandler : MonoBehaviour
{
	[SerializeField]
	List<EmblemPair> emblems;

	[SerializeField]
	List<AudioClip> sfxs;

    public ParticleSystem[] finalBurstParticles;

	[System.Serializable]
	class EmblemPair
	{
		public string key;
		public Emblem emblem;
	}

	void ResetEmblems()
	{
		foreach (EmblemPair pair in emblems)
		{
			pair.emblem.ResetEmblem();
		}
	}

	public void ShowEmblem(string key, int index = 0)
	{
        // The clip is read before the key search, so index must be within sfxs even when no key
        // matches; with no match nothing is shown.
        AudioClip clip = sfxs[index];

		foreach (EmblemPair pair in emblems)
		{
			if (key == pair.key)
			{
                pair.emblem.ShowEmblem(clip);
				return;
			}
		}
	}

	/// <summary>
	/// An empty list counts as loaded.
	/// </summary>
	public bool EmblemsLoaded()
	{
		foreach (EmblemPair pair in emblems)
		{
			if (!pair.emblem.isLoaded)
			{
				return false;
			}
		}

		return true;
	}

    public void AllTriggered()
    {
        foreach (ParticleSystem systems in finalBurstParticles)
        {
            systems.Stop();
            systems.time = 0.0f;
            systems.Play();
        }
    }

    public void HideEmblemDescriptions()
    {
        foreach (EmblemPair pair in emblems)
        {
            pair.emblem.HideDesc();
        }
    }

    void Awake()
    {
        ResetEmblems();
    }
}
