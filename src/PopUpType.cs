/// <summary>
/// Three popup kinds; ReviewGame, the first, is the default value 0.
/// </summary>
public enum PopUpType {
	ReviewGame,
	ReceiveReward,
	ShowNewGoal
}
