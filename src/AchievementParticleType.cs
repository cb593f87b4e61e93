/// <summary>
/// Four achievement particle kinds, numbered 0 to 3 in listed order.
/// </summary>
public enum AchievementParticleType {
	Bronze,
	Silver,
	Gold,
	Crystal
}
