/// <summary>
/// An event with no data that EventDrop raises when its particle calls ParticleGone.
/// </summary>
public class EasterEggParticleGoneEvent : GameEvent {
}
