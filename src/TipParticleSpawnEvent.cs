/*
 * Event carrying a newly spawned tip coin particle and the world position it appeared at; Tip
 * raises it through EventManager.
 */
using UnityEngine;

public class TipParticleSpawnEvent : GameEvent
{
	public GameObject particle;
	public Vector3 worldPosition;

	public TipParticleSpawnEvent (GameObject particle, Vector3 worldPosition)
	{
		this.particle = particle;
		this.worldPosition = worldPosition;
	}
}
