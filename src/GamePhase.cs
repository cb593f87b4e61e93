/// <summary>
/// Phases of a round; Invalid is 0, so an unset value reads Invalid.
/// </summary>
public enum GamePhase {
	Invalid,
	Intro,
	Game,
	Outro,
	EventBonus,
	Postgame
}
