/// <summary>
/// A single member, Ended, which is therefore also the default 0.
/// </summary>
public enum TutorialPhase {
	Ended
}
