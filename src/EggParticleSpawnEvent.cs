using UnityEngine;

/// <summary>
/// The egg twin of TipParticleSpawnEvent. Events go to the listeners of their exact type, so a
/// tip listener does not hear it.
/// </summary>
public class EggParticleSpawnEvent : TipParticleSpawnEvent
{
	public EggParticleSpawnEvent (GameObject particle, Vector3 worldPosition) : base(particle, worldPosition)
	{
	}
}
