/// <summary>
/// Single callback, ParticleGone, taking no arguments and returning nothing.
/// </summary>
public interface ICoinParticleDelegate {
	void ParticleGone();
}
