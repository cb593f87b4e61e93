using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The particle effect of a rune, on the dragged rune and on the cup it was cast into.
/// </summary>
public class RuneEffect : MonoBehaviour
{
	[SerializeField]
	protected SpriteRenderer sprite;

	public List<ParticleSystem> particleSystems;

	public virtual void PlayEffect() {
		foreach (ParticleSystem system in particleSystems) {
			system.Play();
		}
	}
}
