/// <summary>
/// Three walk states: In (0), Wait (1) and Exit (2).
/// </summary>
public enum CustomerWalkState {
	In,
	Wait,
	Exit
}
