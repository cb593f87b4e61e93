/// <summary>
/// Event that carries one game phase value to its listeners.
/// </summary>
public class GamePhaseEvent : GameEvent {
	public GamePhase phase;
	public GamePhaseEvent(GamePhase phase){
		this.phase = phase;
	}
}
